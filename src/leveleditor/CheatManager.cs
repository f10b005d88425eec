/*
 * Static hub for development cheats and the level editor. init() registers the editor window
 * factories and one key-down listener, which routes keys by Core.EDITOR_MODE. The LevelEditor
 * lives in a static field that getEditor() exposes to the editor panels. That field is null until
 * F5 is pressed on an EELevelObject level or createLevelEditor runs, and again after
 * clearLevelEditor. The Ctrl zoom and Alt shortcuts act on the current level object and global
 * managers.
 */
using UnityEngine;
using ni.game.based;
using ni.game.logic;
using ni.ui;
using ni.utils.debug;
using ni.utils.str;
using ni.utils.calc;
using ni.leveleditor.meshanimator;
using ni.utils.material;
using ni.camera;
using ni.io.file;
using ni.events;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;

namespace ni.leveleditor
{
	public static class CheatManager
	{
		private static readonly Str strDataWindows_CheatPropertiesWindow = Str.create( "Data/Windows/CheatPropertiesWindow" );

		private static LevelEditor myEditor;
		private static CheatPropertiesWindow myCheatPropertiesWindow;
		/// <summary>
		/// Uniform scale that the Ctrl zoom keys apply to the level object. It starts at 1 and
		/// never goes below 0.05.
		/// </summary>
		private static float editorScale = 1.0f;

		const float halfScreenHeight = 5.4f;

		///////////////////////////////////////////////////////////////////

		public static void createLevelEditor()
		{
			myEditor = new LevelEditor();
		}

		///////////////////////////////////////////////////////////////////

		public static void clearLevelEditor()
		{
			myEditor = null;
		}

		///////////////////////////////////////////////////////////////////

		public static void init()
		{
			// Registering the factories lets the window manager build these windows by name, as
			// the F5 branch does for MeshAnimatorEditorWindow.
			Core.windowManager.registerWindowFabric( MeshAnimatorEditorWindow.strName, new MeshAnimatorEditorWindowFabric() );
			Core.windowManager.registerWindowFabric( LevelEditorMainWindow.strName, new LevelEditorMainWindowFabric() );

			Core.eventRouter.registerListener<KeyDownEvent>( delegate ( KeyDownEvent evt )
			{
				// In editor mode keys go to the editor's shortcuts; outside it, F5 reloads configs
				// and enters editor mode: the level editor on a loaded level, else the mesh
				// animator sandbox. The zoom and Alt cheats below run in both modes.
				if ( Core.EDITOR_MODE )
				{
					if ( myEditor != null )
					{
						myEditor.processShortcuts( evt );
					}
				}
				else
				{
					if ( evt.myKeyCode == KeyCode.F5 && LevelObject.getLevelObject() as EELevelObject != null )
					{
						// The editor must exist before reloadLevelAndEnterEditorMode is called on
						// it. Each such F5 press replaces any earlier instance.
						createLevelEditor();
						myEditor.reloadLevelAndEnterEditorMode();
					}
					else if ( evt.myKeyCode == KeyCode.F5 )
					{
						Core.reloadAllConfigs();

						Core.EDITOR_MODE = true;
						Core.levelManager.loadWindowAsync<UIWindowBaseObject>( MeshAnimatorEditorWindow.strName, 0, false );
					}
				}

				switch ( evt.myKeyCode )
				{
					case KeyCode.Equals:
						if ( Core.windowManager.isAnyControlPressed() )
						{
							// Each Ctrl+= step adds 0.05 with no upper limit. z stays 1, so only x
							// and y scale.
							editorScale += 0.05f;
							LevelObject.getLevelObject().transform.localScale = new Vector3( editorScale, editorScale, 1.0f );
						}
						break;
					case KeyCode.Minus:
						if ( Core.windowManager.isAnyControlPressed() )
						{
							editorScale -= 0.05f;
							// From 0.10, one step gives 0.05. The next step would give 0, which is
							// raised back to 0.05, so the level never shrinks to nothing or flips.
							if ( editorScale < 0.05f )
							{
								editorScale = 0.05f;
							}
							LevelObject.getLevelObject().transform.localScale = new Vector3( editorScale, editorScale, 1.0f );
						}
						break;
				}

				if ( Core.windowManager.isAnyAltPressed() )
				{
					switch ( evt.myKeyCode )
					{
						case KeyCode.R:
							cheatAddResources();
							break;

						case KeyCode.U:
							cheatToggleUI();
							break;

						case KeyCode.X:
							unblockAllSpots();
							break;

						case KeyCode.F:
							cheatLevelCompleted();
							break;

						case KeyCode.Z:
							CameraUtils.adjustBetween_21x9_And_4x3( Core.mainCamera, halfScreenHeight );
							break;

						case KeyCode.J:
							MaterialUtils.report();
							break;

						case KeyCode.F1:
							// The window opens only while the field is null, so repeated Alt+F1
							// presses do not stack copies.
							if ( myCheatPropertiesWindow == null )
							{
								myCheatPropertiesWindow = Core.windowManager.openWindow<CheatPropertiesWindow>( strDataWindows_CheatPropertiesWindow, WindowType.System );
							}
							break;
					}
				}
			} );
		}

		///////////////////////////////////////////////////////////////////

		public static LevelEditor getEditor()
		{
			return myEditor;
		}

		///////////////////////////////////////////////////////////////////

		static void cheatAddResources()
		{
			// Adds 100 to every variable the logic manager returns for the name "resource".
			foreach ( CalcVarBase var in Core.logicManager.getVariables( Str.create( "resource" ) ) )
			{
				var.inc( 100 );
			}
		}

		///////////////////////////////////////////////////////////////////

		static void cheatToggleUI()
		{
			Core.getBootManager().toggleShowUI();
		}

		///////////////////////////////////////////////////////////////////

		public static void cheatLevelCompleted()
		{
			Core.eventRouter.fireEvent( new TriggerCompletedEvent( "levelCompleted", null ) );
		}

		///////////////////////////////////////////////////////////////////

		static void unblockAllSpots()
		{
			EELevelObject levelObject = LevelObject.getLevelObject() as EELevelObject;
			AutoArray<Entity> spots = levelObject.getSpots();
			// Walks every spot entity of the loaded EELevelObject and removes the blockers from
			// each spot's data.
			for ( int i = 0; i < spots.size(); ++i )
			{
				Entity spot = spots[ i ];
				SpotComponent spotComponent = spot.getComponent<SpotComponent>( SpotComponent.index );

				spotComponent.mySpot.mySpotData.removeBlockers();
			}
		}
	};
}
