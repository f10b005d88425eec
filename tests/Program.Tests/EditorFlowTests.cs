/*
 * Drives the debug build's cheat keys and level editor with Game.run commands, then checks engine
 * state (variables, camera, HUD window, spot blockers, editor selection, transform and dots
 * components) and the text the player printed. A fresh instance per test reads the three file
 * snapshots in its field initializers, and Dispose puts them back after the menu load. Several
 * tests start through enterEditor, which plays level 1 and presses F5. The workerbase, entities
 * and x helpers read the loaded level directly. Screen points such as BASE, HOUSE and SAWMILL are
 * tied to level 1's default camera, so they only hold in an unzoomed editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dracula;
using ni;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.spots;
using ni.leveleditor;
using ni.utils.debug;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The cheats and the level editor of the debug build, through the player. The editor saves to
	/// the shipped level file and keeps its settings in Config/levelEditorConfig: both are put back
	/// after each test, and each test leaves the editor.
	/// </summary>
	[Collection("Game")]
	public class EditorFlowTests : IDisposable
	{
		/// <summary>
		/// The file ctrl+S writes; the drag test reads it back as text to find the saved x.
		/// </summary>
		private const string LEVEL = "Assets/Resources/Common/Data/Levels/level001.txt";
		private const string CONFIG = "Assets/Resources/Common/Config/levelEditorConfig.txt";
		/// <summary>The worker base of level 1 at x -4.5 is drawn around this screen point.</summary>
		private const string BASE = "339 333";
		/// <summary>Only the house of layer 0, the one with a dot of its own (id 3), is drawn here.</summary>
		private const string HOUSE = "840 500";
		/// <summary>Only the sawmill is drawn here (a house covers its middle).</summary>
		private const string SAWMILL = "925 290";
		private const string DOTS = "Assets/Resources/Common/Config/dotsConfig.txt";
		/// <summary>
		/// Unlike the three files above, this one is not snapshotted: the comics test sets its flag
		/// back in code and then deletes the file.
		/// </summary>
		private const string DEBUG = "Assets/Resources/Common/Config/debugConfig.txt";

		/// <summary>
		/// xUnit builds the class anew for each test, so these bytes are read just before each test
		/// and written back by that test's Dispose.
		/// </summary>
		private readonly byte[] myLevel = File.ReadAllBytes(LEVEL);
		private readonly byte[] myConfig = File.ReadAllBytes(CONFIG);
		private readonly byte[] myDots = File.ReadAllBytes(DOTS);

		/// <summary>
		/// The editor is closed before EDITOR_MODE is cleared and the menu loads. The files are
		/// written only after the load, and CONFIG is reloaded because a test may have loaded a
		/// replaced config into memory.
		/// </summary>
		public void Dispose()
		{
			if (CheatManager.getEditor() != null)
			{
				CheatManager.getEditor().closeEditor();
			}
			Core.EDITOR_MODE = false;
			Game.toMainMenu();
			File.WriteAllBytes(LEVEL, myLevel);
			File.WriteAllBytes(CONFIG, myConfig);
			LevelEditorConfig.load();
			File.WriteAllBytes(DOTS, myDots);
		}

		[Fact]
		public void altRAddsAHundredToEveryResource()
		{
			Game.playLevel1();
			// The first click starts the level. alt+R then raises gold from its starting 10 to 110
			// and wood from 0 to 100.
			Game.run("click 640 400", "wait 1", "key alt+R");
			Assert.Equal(110, Game.variable("gold"));
			Assert.Equal(100, Game.variable("wood"));
			// 100 wood wins level 1: its popup lifts the fog that the win lays.
			Assert.Contains("\"Level completed!\"", Game.run("wait 3", "screen"));
		}

		[Fact]
		public void altUHidesAndShowsTheHud()
		{
			Game.playLevel1();
			Game.run("key alt+U");
			Assert.False(DraculaBootManager.myLevelMainUIWindow.gameObject.activeSelf);
			Game.run("key alt+U");
			Assert.True(DraculaBootManager.myLevelMainUIWindow.gameObject.activeSelf);
		}

		[Fact]
		public void altXUnblocksTheSpots()
		{
			Game.playLevel1();
			// The level's first spot gets the worker base as a blocker, so alt+X has a blocker to
			// clear.
			SpotNode spot = ((EELevelObject)LevelObject.getLevelObject()).getSpots()[0].getComponent<SpotComponent>(SpotComponent.index).mySpot.mySpotData;
			spot.addBlocker(workerbase());
			Game.run("key alt+X");
			Assert.False(spot.isBlocked());
		}

		[Fact]
		public void ctrlEqualsAndMinusZoomTheLevelAndAltZFitsTheCamera()
		{
			Game.playLevel1();
			Transform level = LevelObject.getLevelObject().transform;
			Game.run("key ctrl+Equals");
			float zoomed = level.localScale.x;
			Game.run("key ctrl+Minus");
			// After one zoom in and one zoom out, the scale sits 0.05 below the zoomed value,
			// within 3 decimals.
			Assert.Equal(0.05f, zoomed - level.localScale.x, 3);

			// The camera is moved off its fitted size first, so alt+Z has to set it back to 5.4.
			Core.mainCamera.orthographicSize = 3f;
			Game.run("key alt+Z");
			Assert.Equal(5.4f, Core.mainCamera.orthographicSize, 3);
		}

		[Fact]
		public void altF1OpensTheDebugSettingsWhoseCheckboxesApply()
		{
			Game.playLevel1();
			// FPSCheckbox1 gives 30 frames per second and FPSCheckbox2 gives 60, which the next
			// step checks.
			Game.run("key alt+F1", "wait 1", "click FPSCheckbox1", "wait 1", "click DebugStatsCheckbox", "wait 1");
			Assert.Equal(30, Application.targetFrameRate);
			Assert.True(Core.getBootManager().isDebugStatsShown());

			Game.run("click DebugStatsCheckbox", "wait 1", "click FPSCheckbox2", "wait 1");
			Assert.Equal(60, Application.targetFrameRate);
			Assert.DoesNotContain("Debug settings", Game.run("click BackButton", "wait 1", "screen"));
			Assert.Contains("Debug settings", Game.run("key alt+F1", "wait 1", "screen"));
		}

		[Fact]
		public void f5OnTheMenuOpensTheMeshAnimatorSandboxThatEscapeLeaves()
		{
			Game.toMainMenu();
			string sandbox = Game.run("key F5", "wait 2", "screen");
			Assert.True(Core.EDITOR_MODE);
			Assert.Contains("[LevelEditorMainPanel]", sandbox);
			Assert.Contains("\"spot0\"", sandbox);

			// Escape leaves the sandbox for the main menu, whose screen shows the "Program" title.
			Assert.Contains("\"Program\"", Game.run("key Escape", "wait 3", "screen"));
			Assert.False(Core.EDITOR_MODE);
		}

		[Fact]
		public void f5OnLevelOneOpensTheEditorWhereAClickSelectsAndADragMovesTheSavedObject()
		{
			string editor = enterEditor();
			Assert.Contains("[LevelEditorMainPanel]", editor);
			Assert.Contains("[LevelEditorPropertiesWindow]", editor);
			Assert.DoesNotContain("TasksBack", editor);

			Assert.Contains("\"workerbase\"", Game.run("click " + BASE, "wait 1", "screen"));
			Assert.Same(workerbase(), CheatManager.getEditor().getSelectedEntity());

			// A 100 px drag to the right moves the base from x -4.5 to -3, so 1.5 level units span
			// 100 px at this zoom. ctrl+S then writes -3 to LEVEL.
			Game.run("drag " + BASE + " 439 333", "wait 1", "key ctrl+S", "wait 1");
			Assert.Equal(-3f, x(workerbase()), 2);
			Assert.Contains("\"x\": -3,", File.ReadAllText(LEVEL));

			// Leaving without saving again replays the level from the saved file, in play mode.
			string played = Game.run("click ExitButton", "wait 1", "click CancelButton", "wait 3", "screen");
			Assert.False(Core.EDITOR_MODE);
			Assert.Null(CheatManager.getEditor());
			Assert.Contains("TasksBack", played);
			Assert.Equal(-3f, x(workerbase()), 2);
		}

		[Fact]
		public void aLevelWithNoSavedLayerSettingsOpensWithItsObjectsSelectable()
		{
			// An empty JSON object written as UTF-16, so no layer has saved settings. load() puts
			// it in memory before the editor opens.
			File.WriteAllText(CONFIG, "{}", System.Text.Encoding.Unicode);
			LevelEditorConfig.load();
			enterEditor();
			Game.run("click " + BASE, "wait 1");
			Assert.Same(workerbase(), CheatManager.getEditor().getSelectedEntity());
		}

		[Fact]
		public void theEditorSelectsAnObjectOfLevelThreeToo()
		{
			Game.toMainMenu();
			// Level 3 is loaded by its action with no first click, and F5 is pressed 2 s later.
			Core.eventRouter.fireEvent(new ActionEvent("PLAY_LEVEL_3"));
			Game.run("wait 2", "key F5", "wait 3", "click MA: house", "wait 1");
			// Contains accepts whichever house the click landed on.
			Assert.Contains(CheatManager.getEditor().getSelectedEntity(), entities("house"));
		}

		[Fact]
		public void aNumberFieldTakesATypedValue()
		{
			enterEditor();
			// The first click opens the x field, the second gives it the focus.
			Game.run("click " + BASE, "wait 1", "click 1123 617", "wait 1", "click 1123 617", "type 2", "wait 1");
			Assert.Equal(2f, x(workerbase()), 2);
		}

		[Fact]
		public void theDebugSettingsComicsAndDialogsOffSkipsLevelTwosForeword()
		{
			Game.playLevel1();
			// The checkbox turns ShowComicsAndDialogs off. Level 2, opened from the map, then goes
			// straight to its "Click to continue" without the foreword.
			Game.run("key alt+F1", "wait 1", "click ShowComicsAndDialogsCheckbox", "wait 1", "click BackButton", "wait 1");
			Game.toMainMenu();
			string level = Game.run("click PlayButton", "wait 2", "click Level2Button", "wait 3", "screen");
			// The flag is set back and the file removed before the asserts, so a failing assert
			// cannot leave dialogs off for later tests.
			DebugConfig.setBool("ShowComicsAndDialogs", true);
			File.Delete(DEBUG);
			Assert.DoesNotContain("\"The shops need planks.\"", level);
			Assert.Contains("\"Click to continue\"", level);
		}

		[Fact]
		public void theTransformPanelsCentreButtonMovesTheSelectedObject()
		{
			enterEditor();
			// CenterButton puts the selected base at the level origin, 0 for both x and y.
			Game.run("click " + BASE, "wait 1", "click CenterButton", "wait 1");
			TransformDataComponent tdc = workerbase().getComponent<TransformDataComponent>(TransformDataComponent.index);
			Assert.Equal(0f, tdc.x, 3);
			Assert.Equal(0f, tdc.y, 3);
		}

		[Fact]
		public void ctrlZUndoesTheLastDragAndCtrlShiftZRedoesIt()
		{
			enterEditor();
			// Two 100 px drags: -4.5 to -3, then to -1.5.
			Game.run("drag " + BASE + " 439 333", "wait 1", "drag 439 333 539 333", "wait 1");
			Assert.Equal(-1.5f, x(workerbase()), 2);

			// Undo loads a stored state, hence the 2 s wait. The editor stays open afterwards.
			Game.run("key ctrl+Z", "wait 2");
			Assert.True(Core.EDITOR_MODE);
			Assert.Equal(-3f, x(workerbase()), 2);
			Game.run("key ctrl+shift+Z", "wait 2");
			Assert.Equal(-1.5f, x(workerbase()), 2);
		}

		[Fact]
		public void redoAfterTwoUndosLoadsTheLastUndoneStateAndANewEditorKeepsNoOldHistory()
		{
			enterEditor();
			// Three drags take x through -3, -1.5 and 0. Two undos come back to -3, and the redo
			// gives -1.5.
			Game.run("drag " + BASE + " 439 333", "wait 1", "drag 439 333 539 333", "wait 1", "drag 539 333 639 333", "wait 1");
			Game.run("key ctrl+Z", "wait 2", "key ctrl+Z", "wait 2", "key ctrl+shift+Z", "wait 2");
			Assert.Equal(-1.5f, x(workerbase()), 2);

			// Left without saving, the level plays again from its file; its first edit has nothing to undo.
			Game.run("click ExitButton", "wait 1", "click CancelButton", "wait 3", "key F5", "wait 3");
			// The file still holds -4.5 because nothing was saved. The undo leaves the dragged -3
			// in place, since the new editor has no earlier state.
			Game.run("drag " + BASE + " 439 333", "wait 1", "key ctrl+Z", "wait 2");
			Assert.Equal(-3f, x(workerbase()), 2);
		}

		[Fact]
		public void ctrlClickPlacesTheMeshTypePickedInTheToolbar()
		{
			enterEditor();
			// The categories dropdown, its "buildings", the objects dropdown and its "sawmill".
			string toolbar = Game.run("click 79 693", "wait 1", "click 79 633", "wait 1", "click 79 573", "wait 1", "screen");
			Assert.Contains("MA: workerbase [BaseObjectHolder] 37,421 32x26", toolbar);
			// 79 513 picks "sawmill". The ctrl+click at screen x 640, the centre, places it at
			// level x 0 and y -2.4, next to the level's own sawmill.
			Game.run("click 79 513", "wait 1", "click ctrl+640 200", "wait 1");

			Assert.Equal(2, entities("sawmill").Count);
			Entity placed = CheatManager.getEditor().getSelectedEntity();
			Assert.Contains(placed, entities("sawmill"));
			Assert.Equal(0f, x(placed), 2);
			Assert.Equal(-2.4f, placed.getComponent<TransformDataComponent>(TransformDataComponent.index).y, 2);
		}

		[Fact]
		public void shiftClickAddsToTheSelectionAndTakesFromIt()
		{
			enterEditor();
			// Selection order follows click order: the base first, then the sawmill.
			Assert.Contains("\"Flip x\"", Game.run("click " + BASE, "wait 1", "click shift+" + SAWMILL, "wait 1", "screen"));
			Assert.Equal(new[] { workerbase(), entities("sawmill")[0] }, CheatManager.getEditor().getSelectedEntities());

			// A shift+click on an object already selected takes it out of the selection.
			Game.run("click shift+" + BASE, "wait 1");
			Assert.Equal(new[] { entities("sawmill")[0] }, CheatManager.getEditor().getSelectedEntities());
		}

		[Fact]
		public void altDragClonesTheSelectionAndMovesTheClones()
		{
			enterEditor();
			// The alt+drag leaves the original at -4.5 and puts the clone at -3. The clone comes
			// second in entities() and becomes the selected entity.
			Game.run("click " + BASE, "wait 1", "drag alt+" + BASE + " 439 333", "wait 1");
			List<Entity> bases = entities("workerbase");
			Assert.Equal(2, bases.Count);
			Assert.Equal(-4.5f, x(bases[0]), 2);
			Assert.Equal(-3f, x(bases[1]), 2);
			Assert.Same(bases[1], CheatManager.getEditor().getSelectedEntity());
		}

		[Fact]
		public void aDotPickedShowsInTheDotPanelsAndDeleteRemovesIt()
		{
			enterEditor();
			Game.run("click " + HOUSE, "wait 1");
			Entity house = CheatManager.getEditor().getSelectedEntity();
			string picked = Game.run("click 3", "wait 1", "screen");
			Assert.Equal(3, CheatManager.getEditor().mySelectedDot.myId);
			Assert.Contains("\"id#3 spawn.item\"", picked);
			Assert.Contains("\"Global dot\"", picked);
			Assert.Contains("EditorLocalDotsProperties [UIWindowBaseObject]", picked);

			// Delete removes the selected dot, not the house, which stays selected.
			string deleted = Game.run("key Delete", "wait 1", "screen");
			Assert.Same(house, CheatManager.getEditor().getSelectedEntity());
			Assert.Null(house.getComponent<DotsComponent>(DotsComponent.index).getDotById(3));
			Assert.Contains("\"<< Select dot >>\"", deleted);
			Assert.DoesNotContain("\"Global dot\"", deleted);
		}

		[Fact]
		public void homeFlipsTheSelectedObjectWhereItStandsAndItsDotsWithIt()
		{
			enterEditor();
			Game.run("click " + HOUSE, "wait 1");
			Entity house = CheatManager.getEditor().getSelectedEntity();
			float before = x(house);
			// The flip keeps x and mirrors the dots about the pivot: dot 3 goes from 833 to 767,
			// both 33 px from a pivot at 800.
			string flipped = Game.run("key Home", "wait 1", "screen");
			Assert.Equal(before, x(house), 3);
			Assert.True(house.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.isFlippedX());
			// Dot 3 sits right of the house's pivot, at 833 before the flip.
			Assert.Contains("3 [Spot] 767,440", flipped);
		}

		/// <summary>F5 on level 1 reloads it in the editor; returns the screen.</summary>
		private static string enterEditor()
		{
			Game.playLevel1();
			// F5 on a running level reloads it in the editor; 3 s lets the load finish before the
			// screen is printed.
			string screen = Game.run("key F5", "wait 3", "screen");
			Assert.True(Core.EDITOR_MODE);
			Assert.NotNull(CheatManager.getEditor());
			return screen;
		}

		private static Entity workerbase()
		{
			List<Entity> found = entities("workerbase");
			// Null when the level holds no entity of type workerbase.
			return found.Count > 0 ? found[0] : null;
		}

		/// <summary>The level's entities of a type, layer by layer.</summary>
		private static List<Entity> entities(string type)
		{
			List<Entity> found = new List<Entity>();
			EELevelObject level = (EELevelObject)LevelObject.getLevelObject();
			// Layers 0 to 9 are scanned in order, each in its own entity order, which is what
			// places the alt-drag clone after its original. Entities on other layers are not
			// found.
			for (int layer = 0; layer < 10; layer++)
			{
				foreach (Entity entity in level.getEntities(layer))
				{
					// Entities are matched on their serializer's object type, not on their object
					// name.
					if (entity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.getObjectType().String == type)
					{
						found.Add(entity);
					}
				}
			}
			return found;
		}

		private static float x(Entity entity)
		{
			// This x is in level units, not screen pixels.
			return entity.getComponent<TransformDataComponent>(TransformDataComponent.index).x;
		}
	}
}
