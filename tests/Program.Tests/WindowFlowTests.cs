/*
 * Drives the booted game with Game.run commands (click, wait, type, move, key, screen) and reads
 * the screen dump it returns as text. The tests match quoted labels, object names with their
 * classes, and rectangles in that dump. Each test starts from Game.toMainMenu and undoes what it
 * changed, such as players, options or mode, because the next test runs in the same game. Some
 * tests also read state directly through Core, GameObject.Find or a pooled control to confirm what
 * the screen shows.
 */
using System.Text.RegularExpressions;
using ni;
using ni.game.based.ui;
using ni.ui;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The windows as a player goes through them, from the main menu, in the game booted once by the
	/// player stand-in. Each test leaves the game as it found it: the one player "Player", in normal
	/// mode.
	/// </summary>
	[Collection("Game")]
	public class WindowFlowTests
	{
		[Fact]
		public void bootShowsTheMainMenuWithThePlayersName()
		{
			Game.toMainMenu();
			string screen = Game.run("screen");
			Assert.Contains("\"Program\"", screen);
			// The user name line holds the object's name, then other fields, then the quoted text,
			// so the pattern only pins the name and the text.
			Assert.Matches("UserName .* \"Player\"", screen);
			Assert.Contains("\"Change player\"", screen);
		}

		[Fact]
		public void theMenuOpensTheMapWhoseButtonStartsLevelOneWithItsHud()
		{
			Game.toMainMenu();
			string map = Game.run("click PlayButton", "wait 2", "screen");
			Assert.Contains("\"Map\"", map);
			Assert.Contains("\"Level 1\"", map);

			string level = Game.run("click Level1Button", "wait 3", "screen");
			Assert.Contains("TasksBack [Multiline]", level);
			Assert.Contains("\"Click to continue\"", level);
		}

		[Fact]
		public void optionsAchievementsAndCreditsOpenOverTheMenuAndCloseByBack()
		{
			Game.toMainMenu();
			Assert.Contains("\"Options\"", Game.run("click OptionsButton", "wait 1", "screen"));
			// Once the options window closes, no Back label is left on the menu.
			Assert.DoesNotContain("\"Back\"", Game.run("click BackButton", "wait 1", "screen"));

			string achieves = Game.run("click AchievesButton", "wait 1", "screen");
			// The pattern accepts a count of 0 or 1, so it holds whether or not the current player
			// has already won an achievement.
			Assert.Matches("\"Collected: [01]/2\"", achieves);
			Assert.Contains("\"Busy hands\"", achieves);
			Assert.Contains("\"Build three times within a minute\"", achieves);
			Assert.DoesNotContain("\"Busy hands\"", Game.run("click BackButton", "wait 1", "screen"));

			string credits = Game.run("click AuthorsButton", "wait 1", "screen");
			Assert.Contains("lineText [TextObjectTMP]", credits);
			Assert.Contains("\"Thanks for playing!\"", credits);
			Assert.DoesNotContain("\"Thanks for playing!\"", Game.run("click BackButton", "wait 1", "screen"));
		}

		[Fact]
		public void theOptionsCheckboxesSwitchTheSoundsAndTheMusicAndThePlayerKeepsThem()
		{
			Game.toMainMenu();
			Game.run("click OptionsButton", "wait 1", "click SoundCheckbox", "wait 1", "click MusicCheckbox", "wait 1");
			Assert.False(Core.audioManager.isSoundOn());
			// With both boxes off, playSound returns a muted source for either value of its second
			// argument.
			Assert.True(Core.audioManager.playSound("button_click", false).mute);
			Assert.True(Core.audioManager.playSound("button_click", true).mute);

			// The player's profile keeps them: choosing the player again, as the menu does at start.
			ni.core.BaseBootManager.tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
			Assert.False(Core.audioManager.isMusicOn());
			// Clicking both boxes again turns them back on, so the player's options end as the
			// test found them.
			Game.run("click SoundCheckbox", "wait 1", "click MusicCheckbox", "wait 1", "click BackButton", "wait 1");
			Assert.True(Core.audioManager.isSoundOn() && Core.audioManager.isMusicOn());
		}

		[Fact]
		public void fivePlayersListInsideTheChangePlayerWindowsArea()
		{
			Game.toMainMenu();
			// Four new players plus the existing one give five rows. They are deleted from index 4
			// down to 1, so each deletion leaves the lower indexes still valid, and index 0 is
			// kept.
			for (int i = 1; i < 5; i++)
			{
				Core.userProfile.createPlayer("P" + i);
			}
			// The screen is captured while the window is open and before the extra players are
			// deleted, so all five rows are listed.
			string screen = Game.run("click ChangePlayerButton", "wait 1", "screen", "click BackButton", "wait 1");
			for (int i = 4; i > 0; i--)
			{
				Core.userProfile.deletePlayer(i);
			}

			// The slide area's rectangle and each PlayerButton row's rectangle come from the dump.
			// Both corners of every row must lie inside the area.
			Rect area = rect(Regex.Match(screen, "NISlideArea \\[NISlideArea\\] (\\S+ \\S+)"));
			MatchCollection rows = Regex.Matches(screen, "PlayerButton \\[NIButton\\] (\\S+ \\S+)");
			Assert.Equal(5, rows.Count);
			foreach (Match row in rows)
			{
				Assert.True(area.Contains(rect(row).min) && area.Contains(rect(row).max), row.Value);
			}
		}

		/// <summary>A listed rectangle, "X,Y WxH" in screen pixels.</summary>
		private static Rect rect(Match listed)
		{
			// Splitting on space, comma and x turns "100,40 200x30" into 100, 40, 200 and 30, read
			// as X, Y, W and H.
			string[] parts = listed.Groups[1].Value.Split(' ', ',', 'x');
			return new Rect(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
		}

		[Fact]
		public void aPlayerIsCreatedSelectedAndDeletedButTheLastOneStays()
		{
			Game.toMainMenu();
			// The player created by OK becomes the current one, as the user name below shows.
			Game.run("click ChangePlayerButton", "wait 1", "click CreatePlayerButton", "wait 2", "type Mina", "click OkButton", "wait 1");
			Assert.Matches("UserName .* \"Mina\"", Game.run("click BackButton", "wait 1", "screen"));

			// The current player heads the list; the row below it is "Player".
			Game.run("click ChangePlayerButton", "wait 1", "click PlayerButton", "wait 1", "click SelectPlayerButton", "wait 1");
			Assert.Matches("UserName .* \"Player\"", Game.run("screen"));

			string deleting = Game.run("click ChangePlayerButton", "wait 1", "click PlayerButton", "wait 1", "click DeletePlayerButton", "wait 1", "screen");
			Assert.Contains("\"Delete this player?\"", deleting);
			Assert.Matches("PlayerName .* \"Mina\"", deleting);
			string list = Game.run("click YesButton", "wait 1", "screen");
			Assert.DoesNotContain("\"Mina\"", list);
			Assert.Matches("UserName .* \"Player\"", list);

			// With Mina gone only one player is left, so deleting is refused with a message that
			// OK_button closes.
			Assert.Contains("\"The only player cannot be deleted.\"", Game.run("click DeletePlayerButton", "wait 1", "screen"));
			Assert.DoesNotContain("cannot be deleted", Game.run("click OK_button", "wait 1", "click BackButton", "wait 1", "screen"));
		}

		[Fact]
		public void aGameplayModeButtonTellsItsModeAndSelectsIt()
		{
			Game.toMainMenu();
			// Only moving the pointer, with no click, must bring up the mode's description.
			Assert.Contains("\"Levels without a clock\"", Game.run("move 880 166", "wait 1", "screen"));
			Game.run("click GameplayModeButton_free", "wait 1");
			Assert.Equal("free", Core.getCurrentGameplayMode());
			Game.run("click GameplayModeButton_normal", "wait 1");
			// Normal mode is set back because the other tests expect it.
			Assert.Equal("normal", Core.getCurrentGameplayMode());
		}

		[Fact]
		public void thePauseWindowAsksBeforeRestartOrLeavingAndOpensAgainAfterContinue()
		{
			Game.toMainMenu();
			Game.run("click PlayButton", "wait 2", "click Level1Button", "wait 3");
			Assert.Contains("\"Pause\"", Game.run("click PauseButton", "wait 1", "screen"));
			Assert.Contains("\"Restart the level?\"", Game.run("click RestartButton", "wait 1", "screen"));
			// Cancel on the confirmation returns to the pause window, not to the level; only
			// Continue closes the pause window.
			string paused = Game.run("click CancelButton", "wait 1", "screen");
			Assert.DoesNotContain("\"Restart the level?\"", paused);
			Assert.Contains("\"Pause\"", paused);
			Assert.DoesNotContain("\"Pause\"", Game.run("click ContinueButton", "wait 1", "screen"));

			Assert.Contains("\"Pause\"", Game.run("click PauseButton", "wait 1", "screen"));
			Assert.Contains("\"Leave the level for the map?\"", Game.run("click MapButton", "wait 1", "screen"));
			// ActionButton confirms leaving, and the map with its Level 1 button comes back.
			Assert.Contains("\"Level 1\"", Game.run("click ActionButton", "wait 3", "screen"));
		}

		[Fact]
		public void aButtonOfThePauseWindowUnderItsConfirmationTakesNoHover()
		{
			Game.toMainMenu();
			Game.run("click PlayButton", "wait 2", "click Level1Button", "wait 3", "click PauseButton", "wait 1", "click RestartButton", "wait 1");
			// The button is looked up while the restart confirmation covers the pause window. When
			// the pointer then moves, this button must not take the hover state.
			NIButtonBaseMesh continueButton = GameObject.Find("ContinueButton").GetComponent<NIButtonBaseMesh>();
			Game.run("move 640 440", "wait 1");
			Assert.NotEqual(NIButtonStates.hover, continueButton.getCurrentState());
			// Cancel and then Continue close both windows, so the level is left running.
			Game.run("click CancelButton", "wait 1", "click ContinueButton", "wait 1");
		}

		[Fact]
		public void anAchievementWonInALevelPopsUpUntilOk()
		{
			// A new player has won nothing yet.
			Game.toMainMenu();
			Game.run("click ChangePlayerButton", "wait 1", "click CreatePlayerButton", "wait 2", "type Van", "click OkButton", "wait 1", "click BackButton", "wait 1");
			Game.run("click PlayButton", "wait 2", "click Level1Button", "wait 3");
			// Five clicks bring up the Busy hands popup for a player who has won nothing; the
			// count shows 1 of 2.
			string popup = Game.run("click 640 300", "click 640 300", "click 640 300", "click 640 300", "click 640 300", "wait 3", "screen");
			Assert.Contains("\"Busy hands\"", popup);
			Assert.Contains("\"Collected: 1/2\"", popup);
			Assert.DoesNotContain("\"Busy hands\"", Game.run("click OkButton", "wait 1", "screen"));

			Game.toMainMenu();
			// Deletes the player created above, so Player is again the only one.
			Game.run("click ChangePlayerButton", "wait 1", "click DeletePlayerButton", "wait 1", "click YesButton", "wait 1", "click BackButton", "wait 1");
		}

		[Fact]
		public void aWonLevelShowsItsTimesAndGoesOnToTheMap()
		{
			Game.toMainMenu();
			// One click past "Click to continue" starts the level, and alt+F then wins it.
			Game.run("click PlayButton", "wait 2", "click Level1Button", "wait 3", "click 640 300", "wait 1");
			string won = Game.run("key alt+F", "wait 3", "screen");
			Assert.Contains("\"Level completed!\"", won);
			// The time must read 00:0 followed by one digit, that is, under ten seconds.
			Assert.Matches("TimeText .* \"00:0\\d\"", won);
			Assert.Contains("\"Next level\"", won);
			Assert.Contains("\"Level 1\"", Game.run("click MapButton", "wait 3", "screen"));
		}

		[Fact]
		public void aWorkersProgressBarShowsItsValueFrameByFrame()
		{
			Game.toMainMenu();
			// Set to half, the bar's progress mesh is already at frame 2, with no game time
			// passed, so setValue picks the frame at once.
			ProgressBarControl bar = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
			bar.setValue(0.5f);
			Assert.Equal(2, bar.getChildByName<NIProgressbarMesh>("Progressbar").getFrame());
			bar.destroy();
		}
	}
}
