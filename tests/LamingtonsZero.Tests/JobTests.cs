// One test for each job in PLAN.md, driven as a player drives the game: pads, keys and the mouse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lamingtons_Zero;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.View;
using Xunit;
using static GameHost;

/// <summary>
/// xUnit runs the test classes of one collection one after another, never side by side. That
/// matters because every test here drives the same running game through the shared host, and
/// in-game state would clash if two tests ran at once.
/// </summary>
[Collection("game")]
public class JobTests
{
	/// <summary>
	/// The host and its game outlive each test, so state one test leaves behind carries into the
	/// next: level number, trial mode, plugged pads, preferences and stats. Tests that change such
	/// state put it back in a finally block or at their end.
	/// </summary>
	readonly GameHost g;
	public JobTests(GameHost host) { g = host; }

	/// <summary>
	/// The null-conditional yields null rather than throwing when no music is playing.
	/// </summary>
	static string Music() => GameCore.SoundManager.CurrentMusic?.Name;
	/// <summary>
	/// This reads the sound manager's private cue table by reflection. The cast throws if that
	/// field ever holds another type.
	/// </summary>
	static Dictionary<string, Cue> UniqueCues() => (Dictionary<string, Cue>)Field(GameCore.SoundManager, "uniqueCues");

	[Fact] // 1
	public void Start_loads_stats_then_logo_start_screen_with_music_and_main_menu()
	{
		// Only the first three screens of the history are checked, in this order: the storage
		// device prompt, then the logo, then the start screen.
		Assert.Equal(new[] { "GetStorageDeviceScreen", "LogoScreen", "StartScreen" }, g.TopHistory.Take(3));
		Assert.True(File.Exists(g.SavePath), "the first start writes new stats");
		g.Run(() =>
		{
			Assert.NotNull(Manager.GameStats.StorageDevice);
			Assert.Equal(31, Manager.GameStats.LevelCount);
			Assert.Equal(Manager.GameStats.PreferenceFullscreen, GameCore.FullScreen);
			Assert.Equal(new Rectangle(0, 0, 1280, 720), g.Game.GraphicsDevice.Viewport.Bounds);
			// Kitchen music is started on purpose. That way the check that follows proves the
			// start screen switched to the menu music itself, rather than finding it already
			// playing.
			GameCore.SoundManager.PlayMusic("Music_Kitchen");
		});
		g.Show(() => NewScreen("StartScreen"));
		Assert.Equal("Music_Menu", g.Run(Music));
		g.Press(1, "Start");
		g.Until(() => g.Top() is MainMenuScreen, "the main menu");
	}

	[Fact] // 2
	public void Main_menu_moves_over_disabled_entries_hides_continue_in_trial_and_asks_before_quitting()
	{
		// With a level in progress, Continue would be offered outside the trial. The trial hides
		// it, so focus starts on One Player.
		g.Run(() => Manager.CurrentLevelNumber = 3); // a game in progress
		g.Show(() => new MainMenuScreen());
		Assert.Equal("startOnePlayerEntry", g.Focus()); // no Continue in the trial
		// Index 1 of the entries is Two Player. Index 0 is One Player, because Continue is hidden.
		Assert.True(g.Entries()[1].Disabled, "Two Player needs two pads");
		// Down from One Player jumps over the disabled Two Player to High Scores.
		g.Press(1, "DPadDown");
		Assert.Equal("highScoresEntry", g.Focus());
		// The first Up skips Two Player back to One Player. The second wraps round to Quit at the
		// bottom of the list.
		g.Press(1, "DPadUp");
		g.Press(1, "DPadUp");
		Assert.Equal("quitEntry", g.Focus());
		// Plugging and unplugging take effect over later frames, so each change is polled for
		// rather than checked at once.
		g.Run(() => Pad(2, "plug"));
		g.Until(() => !g.Entries()[1].Disabled, "Two Player with two pads");
		g.Run(() => Pad(2, "unplug"));
		g.Until(() => g.Entries()[1].Disabled, "Two Player off again");

		int exits = 0;
		// The handler counts each exit request and cancels it, so answering Yes can be checked
		// without closing the game the other tests share.
		EventHandler<ExitingEventArgs> exiting = (s, e) => { exits++; e.Cancel = true; };
		g.Run(() => g.Game.Exiting += exiting);
		try
		{
			g.Press(1, "A");
			g.Until(() => g.Top() is YesNoScreen, "are you sure");
			g.Wait(0.35);
			g.Press(1, "B");
			g.Until(() => g.Top() is MainMenuScreen, "back on No");
			Assert.Equal(0, exits);
			g.Press(1, "A");
			g.Until(() => g.Top() is YesNoScreen, "are you sure");
			g.Wait(0.35);
			g.Press(1, "A");
			g.Until(() => exits == 1, "the game exits on Yes");
		}
		finally
		{
			// The handler is removed even when an assertion fails, so later tests can exit
			// normally.
			g.Run(() => g.Game.Exiting -= exiting);
		}

		// Trial mode is off and level 3 is still in progress, so Continue appears and takes the
		// focus.
		g.Show(() => { Guide.SimulateTrialMode = false; return new MainMenuScreen(); });
		Assert.Equal("continueEntry", g.Focus());
	}

	[Fact] // 3
	public void Options_apply_plays_and_saves_the_settings_and_cancel_discards_them()
	{
		g.FreshStats();
		g.Show(() => new MainMenuScreen());
		// The full screen setting is kept here so it can be restored after the Cancel half of the
		// test.
		bool full = g.Run(() => GameCore.FullScreen);
		// From One Player, two Downs reach Options: the first passes over the disabled Two Player
		// to High Scores.
		g.Press(1, "DPadDown");
		g.Press(1, "DPadDown");
		g.Press(1, "A");
		g.Until(() => g.Top() is OptionsScreen, "options");
		g.Frames(1);
		Assert.Equal("fullscreenEntry", g.Focus());
		g.Press(1, "DPadRight"); // full screen toggled
		g.Press(1, "DPadDown");
		g.Press(1, "A"); // voice prompts off
		g.Press(1, "DPadDown");
		// Two Left steps on the sound slider take it from 1.0 to 0.8, one tenth each. The new
		// volume applies at once, before Apply is pressed.
		g.Press(1, "DPadLeft");
		g.Press(1, "DPadLeft");
		Assert.Equal(0.8f, g.Run(() => GameCore.SoundManager.SoundVolume), 3); // heard at once
		g.Press(1, "DPadDown");
		// One Left step takes the music volume from 1.0 to 0.9.
		g.Press(1, "DPadLeft");
		g.Press(1, "DPadDown");
		Assert.Equal("applyEntry", g.Focus());
		g.Press(1, "A");
		g.Until(() => g.Top() is MainMenuScreen, "back to the menu");
		g.Run(() =>
		{
			Assert.Equal(!full, GameCore.FullScreen);
			Assert.False(Manager.UseVoicePrompts);
			Assert.Equal(0.9f, GameCore.SoundManager.MusicVolume, 3);
		});
		GameStats saved = g.Load();
		// The volumes are rounded to three places because tenths stored as floats are not exact.
		Assert.Equal((!full, false, 0.8f, 0.9f), (saved.PreferenceFullscreen, saved.PreferenceUseVoicePrompts,
			MathF.Round(saved.PreferenceSoundVolume, 3), MathF.Round(saved.PreferenceMusicVolume, 3)));

		// The main menu keeps its focus on Options, so A opens it again.
		g.Press(1, "A"); // options again: sound up, then Cancel
		g.Until(() => g.Top() is OptionsScreen, "options");
		SliderMenuEntry slider = g.Entries().OfType<SliderMenuEntry>().First();
		// The slider's width is its label texture's width times 1.05, plus ten square dots each as
		// wide as the texture is high. For example, a 200×30 texture gives 210 + 300 = 510.
		Assert.Equal(slider.Texture.Width * 1.05f + 10 * slider.Texture.Height, g.Run(() => slider.Width), 3); // the label and its ten dots
		g.Press(1, "DPadDown");
		g.Press(1, "A"); // voice prompts back on, not applied
		g.Press(1, "DPadDown");
		// One Right step takes the sound volume from 0.8 back up to 0.9, heard at once.
		g.Press(1, "DPadRight");
		Assert.Equal(0.9f, g.Run(() => GameCore.SoundManager.SoundVolume), 3);
		// The three Downs pass the music slider and Apply to reach Cancel.
		for (int i = 0; i < 3; i++)
			g.Press(1, "DPadDown");
		Assert.Equal("cancelEntry", g.Focus());
		g.Press(1, "A");
		g.Until(() => g.Top() is MainMenuScreen, "back to the menu");
		g.Run(() =>
		{
			// Cancel puts the sound volume back to the applied 0.8. The voice prompt toggle is
			// thrown away as well, so prompts stay off.
			Assert.Equal(0.8f, GameCore.SoundManager.SoundVolume, 3);
			Assert.False(Manager.UseVoicePrompts);
			// Full screen and voice prompts are restored for the tests that follow. Voice prompts
			// are set only in memory.
			GameCore.FullScreen = full;
			Manager.UseVoicePrompts = true;
		});
		// The file still holds 0.8, so Cancel wrote nothing.
		Assert.Equal(0.8f, g.Load().PreferenceSoundVolume, 3);
	}

	[Fact] // 4
	public void High_scores_page_from_the_best_game_through_every_level()
	{
		GameStats stats = g.FreshStats();
		// This records a level 2 result: 700 points, 42 seconds and three basic kills.
		g.Run(() => stats.SetLevelStats(2, 700, 42, new KillStats { basic = 3 }));
		g.Show(() => new MainMenuScreen());
		g.Press(1, "DPadDown");
		g.Press(1, "A");
		g.Until(() => g.TopName() == "HighScoresScreen", "high scores");
		// This reads the private score display to find which page is shown. Page 0 is the best
		// game; pages 1 to 31 are the levels.
		int Shown() => g.Run(() => ((ScoreDisplay)Field(g.Top(), "scoreDisplay")).LevelNumber);
		Assert.Equal(0, Shown()); // the best game first
		// Two Right presses step from page 0 to page 2.
		g.Press(1, "DPadRight");
		g.Press(1, "DPadRight");
		Assert.Equal(2, Shown());
		g.Run(() =>
		{
			int score = 0; float time = 0; KillStats kills = null; string name = null;
			stats.GetBestLevelStats(2, ref score, ref time, ref kills, ref name);
			Assert.Equal((700, 42f, 3, "Kitchen 2"), (score, time, kills.basic, name));
		});
		// Three Left presses from page 2 go to 1, then 0, then wrap round to 31.
		for (int i = 0; i < 3; i++)
			g.Press(1, "DPadLeft");
		Assert.Equal(31, Shown()); // wraps round to the last level
		g.Press(1, "B");
		g.Until(() => g.Top() is MainMenuScreen, "back");
	}

	[Fact] // 5
	public void Credits_play_the_victory_music_step_through_the_slides_and_back_leaves()
	{
		g.Show(() => new MainMenuScreen());
		// From One Player, Down passes High Scores and Options to reach Credits, skipping the
		// disabled Two Player.
		for (int i = 0; i < 3; i++)
			g.Press(1, "DPadDown");
		Assert.Equal("creditsEntry", g.Focus());
		g.Press(1, "A");
		g.Until(() => g.TopName() == "CreditsScreen", "credits");
		Assert.Equal("Music_GameWon", g.Run(Music));
		// The first slide is index 0. Within 4.5 seconds the screen has moved on to index 1.
		Assert.Equal(0, g.Run(() => (int)Field(g.Top(), "currentCredit")));
		g.Wait(4.5);
		Assert.Equal(1, g.Run(() => (int)Field(g.Top(), "currentCredit")));
		g.Press(1, "B");
		g.Until(() => g.Top() is MainMenuScreen, "back");
		Assert.Equal("Music_Menu", g.Run(Music));
	}

	[Fact] // 6
	public void Level_select_keeps_to_area_1_in_the_trial_and_starts_the_first_level_of_an_area()
	{
		GameStats stats = g.FreshStats();
		// Area 2 is unlocked in the stats, so only trial mode can keep the selection in area 1.
		g.Run(() => stats.UnlockArea(2));
		g.Show(() => new MainMenuScreen());
		g.Press(1, "A");
		g.Until(() => g.TopName() == "LevelSelectScreen", "level select");
		// This reads the level select's private selection. The first value changes with Right and
		// Left; area 1 is (0, 0) and area 2 is (1, 0).
		Point Selected() => g.Run(() => (Point)Field(g.Top(), "currentSelection"));
		g.Press(1, "DPadRight");
		g.Press(1, "DPadDown");
		Assert.Equal(new Point(0, 0), Selected()); // area 2 is unlocked but the trial locks it
		g.Run(() => Guide.SimulateTrialMode = false);
		g.Press(1, "DPadRight");
		Assert.Equal(new Point(1, 0), Selected());
		// With areas 3 to 6 locked, Right from area 2 comes back round to area 1.
		g.Press(1, "DPadRight"); // areas 3 to 6 are still locked
		Assert.Equal(new Point(0, 0), Selected());
		// Left from area 1 wraps to area 2. Its first level is 6, after the five levels of area 1.
		g.Press(1, "DPadLeft");
		g.Press(1, "A");
		g.Until(() => Gameplay != null, "play");
		Assert.Equal(6, g.Run(() => Manager.CurrentLevelNumber));
	}

	[Fact] // 7
	public void Tutorials_show_one_at_a_time_with_their_voice_and_play_starts_after_the_last()
	{
		g.Run(() => Manager.UseVoicePrompts = true);
		string voice = null;
		GameScreen first = null;
		g.Show(() =>
		{
			// The watch runs every frame. It records the first voice cue heard and presses A the
			// moment the first tutorial shows up.
			g.Watch = () => // from the first update on, as the voice is short
			{
				// The ??= keeps only the first cue name found. The pattern match gives null while
				// there is no "voice" cue or it has stopped.
				voice ??= UniqueCues().GetValueOrDefault("voice") is Cue { IsStopped: false } cue ? cue.Name : null;
				// The assignment inside the condition catches the first frame a tutorial is on
				// top. A is pressed just once, at that moment.
				if (first == null && (first = g.Top() as TutorialScreen) != null)
					Pad(1, "press", "A"); // too early: it stays
			};
			Manager.CurrentLevelNumber = 1;
			return new GameplayScreen();
		});
		g.Until(() => first != null, "a tutorial");
		// The watch is cleared, so A is not pressed again on later frames.
		g.Watch = null;
		Assert.Equal("voice_tut11_2", voice); // the two-player tutorial before it is skipped
		// A is held for three frames and then released. Two more frames pass before the check that
		// the early press did not dismiss the tutorial.
		g.Frames(3);
		g.Run(() => Pad(1, "release", "A"));
		g.Frames(2);
		Assert.Same(first, g.Run(() => g.Top()));
		// The world is paused while a tutorial is shown.
		g.Run(() => Assert.False(GameCore.WorldManager.IsCurrentWorldActive));
		var cues = g.DismissTutorials();
		// In one-player level 1, dismissing the tutorials yields the voices of two tutorials, in
		// order.
		Assert.Equal(new[] { "voice_tut11_2", "voice_tut11_3" }, cues);
		g.Run(() =>
		{
			Assert.True(GameCore.WorldManager.IsCurrentWorldActive);
			Assert.Equal(1, Gameplay.AliveEnemies);
		});
	}

	[Fact] // 8
	public void One_player_aims_and_fires_both_weapons_with_the_mouse_and_a_kill_scores()
	{
		g.Show(() => new MainMenuScreen());
		g.Press(1, "A");
		g.Until(() => g.TopName() == "LevelSelectScreen", "level select");
		g.Press(1, "A");
		g.DismissTutorials();
		// This moves the mouse to the window point a quarter of the way across and a quarter of
		// the way down the 1280×720 window.
		X("mousemove", "320", "180"); // both crosshairs follow the mouse
		// The polling waits until the right crosshair, which starts to the right of centre, has
		// come past −50.
		g.Until(() => ((LocalPlayer)GameCore.WorldManager.LocalPlayer).RightCrosshairPos.X < -50, "the crosshair at the mouse");
		g.Run(() =>
		{
			var player = (LocalPlayer)GameCore.WorldManager.LocalPlayer;
			// Mouse input turns off controller mode.
			Assert.False(GameCore.InputManager.UseController);
			// Pixel (320, 180) maps onto the 230 × 129.375 play plane as x = 320/1280 × 230 − 115
			// = −57.5 and y = 64.6875 − 180/720 × 129.375 ≈ 32.34.
			Near(new Vector3(-57.5f, 32.34f, 0), player.LeftCrosshairPos);
			Near(new Vector3(-57.5f, 32.34f, 0), player.RightCrosshairPos);
		});
		var seen = new HashSet<DamageType>();
		bool particles = false;
		Vector3 last = Vector3.Zero;
		// The deadline is 40 seconds of game time after the loop begins.
		double lastTime = 0, end = g.Run(() => g.Seconds) + 40;
		// Every frame, the watch records the colours of the projectiles in the world, and whether
		// any particle emitter has appeared.
		g.Watch = () =>
		{
			foreach (Projectile p in g.World().OfType<Projectile>())
				seen.Add(p.DamageType);
			particles |= g.World().OfType<ParticleEmitter>().Any();
		};
		while (true) // aim where the enemy will be when the shot arrives, then click both buttons
		{
			// This takes the first live enemy's position together with the game time. It gives
			// null once every enemy is dead, which ends the loop.
			var (enemy, time) = g.Run(() => (g.World().OfType<Enemy>().FirstOrDefault(e => e.IsAlive)?.WorldTranslation, g.Seconds));
			if (enemy == null)
				break;
			Assert.True(time < end, "no kill within 40 s");
			// The velocity is estimated from the last two samples. The first pass has no earlier
			// sample, so it aims straight at the enemy.
			Vector3 velocity = lastTime > 0 ? (enemy.Value - last) / (float)(time - lastTime) : Vector3.Zero;
			(last, lastTime) = (enemy.Value, time);
			// The aim leads the enemy by 0.6 seconds of its estimated movement.
			Vector2 screen = g.Run(() => ToScreen(enemy.Value + velocity * 0.6f));
			// The aim point is clamped into the window, 0 to 1279 across and 0 to 719 down, so a
			// lead that runs off screen still gives a valid mouse position.
			X("mousemove", Math.Clamp((int)screen.X, 0, 1279).ToString(), Math.Clamp((int)screen.Y, 0, 719).ToString());
			g.Frames(2);
			// Both buttons are held for two frames, so each weapon gets a chance to fire.
			X("mousedown", "1");
			X("mousedown", "3");
			g.Frames(2);
			X("mouseup", "1");
			X("mouseup", "3");
			g.Frames(2);
		}
		g.Watch = null;
		g.Run(() =>
		{
			// A single basic kill is worth 100 points.
			Assert.Equal(100, Manager.Score.CurrentScore);
			Assert.Equal(1, Manager.Score.KillStats.basic);
			Assert.IsType<PostEffectGlow>(GameCore.RenderManager.PostEffects.GetEffect("glow"));
		});
		// The colours are sorted, so the order in which they were first seen does not matter.
		Assert.Equal(new[] { DamageType.Blue, DamageType.Red }, seen.OrderBy(d => d));
		Assert.True(particles, "muzzle flashes");
	}

	/// <summary>
	/// The 0.1 tolerance allows for the mouse landing on whole pixels.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.1f, expected + " != " + actual);

	/// <summary>Window pixels of a point on the play plane, by the camera's own mapping.</summary>
	static Vector2 ToScreen(Vector3 world)
	{
		// The camera is asked for the world points at the window's two opposite corners, at depth
		// 1. A world point is then placed between them linearly on each axis. With the play camera
		// those corners are (−115, 64.6875) and (115, −64.6875). b.Y is below a.Y, which turns the
		// world's upward Y into the window's downward Y.
		Camera camera = GameCore.Camera;
		Vector3 a = camera.GetWorldPos(Vector2.Zero, 1), b = camera.GetWorldPos(new Vector2(1280, 720), 1);
		return new Vector2((world.X - a.X) / (b.X - a.X) * 1280, (world.Y - a.Y) / (b.Y - a.Y) * 720);
	}

	/// <summary>
	/// On each poll that is not yet done, every live enemy starts dying. The list is copied first,
	/// because StartDying may change the world while it is being looped over.
	/// </summary>
	void KillUntil(Func<bool> done, string what) => g.Until(() =>
	{
		if (!done())
			foreach (Enemy e in g.World().OfType<Enemy>().Where(e => e.IsAlive).ToList())
				e.StartDying();
		return done();
	}, what, 30);

	[Fact] // 9
	public void Level_end_won_goes_on_to_the_next_level_and_lost_retries_or_quits()
	{
		g.FreshStats();
		// Level 5 is the last level of area 1, so winning it unlocks area 2.
		g.Play(5); // the last Kitchen level
		KillUntil(() => g.Top() is LevelOverScreen, "the level is won");
		int score = g.Run(() => Manager.Score.TotalScore);
		Assert.Equal(GameResult.LevelWon, g.Run(() => Manager.GameResult));
		GameStats saved = g.Load();
		Assert.True(saved.IsAreaUnlocked(2), "the Beach is unlocked");
		// After the win, both the completed level and the current level are saved as 5.
		Assert.Equal((5, 5), (saved.CompletedLevelNumber, saved.CurrentLevelNumber));
		// The saved best score for level 5 equals the total score shown, bonus included.
		Assert.Equal(score, g.Run(() => { int s = 0; float t = 0; KillStats k = null; string n = null; saved.GetBestLevelStats(5, ref s, ref t, ref k, ref n); return s; }));
		g.Wait(0.8);
		// This finds the action prompt the top screen owns in the lower prompt row. Single throws
		// unless there is exactly one.
		ActionPrompt Continue() => g.Run(() => ((Dictionary<int, List<ActionPrompt>>)Field(GameCore.ActionPromptManager, "prompts"))[(int)PromptPosition.Lower].Single(p => p.owner == g.Top()));
		ActionPrompt shown = Continue();
		g.Frames(3);
		Assert.Same(shown, Continue()); // added once, not again each frame
		// The 0.55-second wait comes before the second A.
		g.Press(1, "A"); // stats, then the level's message
		g.Wait(0.55);
		g.Press(1, "A");
		g.Until(() => g.Top() is TutorialScreen, "the next level's tutorial");
		Assert.Equal(6, g.Run(() => Manager.CurrentLevelNumber));
		// These steps stand in for dismissing the tutorial with A: the tutorial exits, the
		// gameplay screen's private handler is called with the tutorial as its sender, and then a
		// frame is drawn with an empty GameTime.
		g.Run(() => // the tutorial's A, then a draw before play has had an update
		{
			GameScreen tutorial = g.Top();
			tutorial.ExitScreen();
			Call(Gameplay, "OnTutorialFinished", tutorial, EventArgs.Empty);
			GameCore.ScreenManager.Draw(new GameTime());
		});

		for (int attempt = 0; attempt < 2; attempt++)
		{
			// The takeover is set just under the 50 that loses the level, so the screen's own next
			// update crosses it.
			g.Run(() => SetField(Gameplay, "takeoverAmount", 49.9f)); // the Beach's first level is lost at 50
			g.Until(() => g.Top() is LevelOverScreen, "the level is lost");
			Assert.Equal(GameResult.LevelLost, g.Run(() => Manager.GameResult));
			g.Wait(0.8);
			// The first loss is retried, which replays level 6 from its tutorials. The second loss
			// quits.
			if (attempt == 0)
			{
				g.Press(1, "A"); // try again
				g.Until(() => g.Top() is TutorialScreen, "the same level again");
				Assert.Equal(6, g.Run(() => Manager.CurrentLevelNumber));
				g.DismissTutorials();
			}
			else
			{
				g.Press(1, "B"); // quit to the main menu
				// The gameplay screen must also be gone, not just hidden under the menu.
				g.Until(() => g.Top() is MainMenuScreen && Gameplay == null, "the main menu");
			}
		}
	}

	[Fact] // 10
	public void Escape_pauses_start_resumes_and_quit_asks_then_returns_to_the_menu()
	{
		g.Play(7);
		float Takeover() => g.Run(() => Gameplay.TakeoverAmount);
		g.Key("Escape");
		g.Until(() => g.Top() is PauseScreen, "paused");
		// While paused, the takeover does not grow, and the world is inactive.
		float t = Takeover();
		g.Wait(0.5);
		Assert.Equal(t, Takeover());
		Assert.False(g.Run(() => GameCore.WorldManager.IsCurrentWorldActive));
		g.Press(1, "Start");
		g.Until(() => g.Top() is GameplayScreen, "resumed");
		g.Wait(0.5);
		// Once play resumes, the takeover grows again.
		Assert.True(Takeover() > t);
		g.Press(1, "Start");
		g.Until(() => g.Top() is PauseScreen, "paused by Start");
		// Down moves from Resume to the pause menu's Quit.
		g.Press(1, "DPadDown");
		g.Press(1, "A");
		g.Until(() => g.Top() is YesNoScreen, "are you sure");
		g.Wait(0.35);
		g.Press(1, "B");
		g.Until(() => g.Top() is PauseScreen, "still paused after No");
		g.Press(1, "A");
		g.Until(() => g.Top() is YesNoScreen, "are you sure");
		g.Wait(0.35);
		g.Press(1, "A");
		g.Until(() => g.Top() is MainMenuScreen && Gameplay == null, "the main menu");
		// Quitting empties the world.
		Assert.Empty(g.Run(() => g.World()));
	}

	[Fact] // 11
	public void Two_players_join_with_start_on_the_second_pad_and_each_pad_aims_and_fires_its_weapon()
	{
		g.Show(() => new MainMenuScreen());
		g.Run(() => Pad(2, "plug"));
		try
		{
			g.Until(() => !g.Entries()[1].Disabled, "Two Player with two pads");
			g.Press(1, "DPadDown");
			g.Press(1, "A");
			g.Until(() => g.Top() is PlayerTwoDetectScreen, "player two, press Start");
			// Start on pad one leaves the screen waiting. Only pad two's Start goes on to level
			// select.
			g.Press(1, "Start"); // player one's Start does not count
			Assert.IsType<PlayerTwoDetectScreen>(g.Run(() => g.Top()));
			g.Press(2, "Start");
			g.Until(() => g.TopName() == "LevelSelectScreen", "level select");
			g.Press(1, "A");
			// Two-player level 1 brings up the tutorials with voices 1, 2 and 4 in that order. One
			// player hears 2 and 3.
			Assert.Equal(new[] { "voice_tut11_1", "voice_tut11_2", "voice_tut11_4" }, g.DismissTutorials());
			LocalPlayer player = g.Run(() => (LocalPlayer)GameCore.WorldManager.LocalPlayer);
			var (left, right) = g.Run(() => (player.LeftCrosshairPos, player.RightCrosshairPos));
			// The left crosshair starts left of centre and the right one right of it.
			Assert.True(left.X < 0 && right.X > 0, "the crosshairs start apart");
			// Holding pad one's left stick fully left moves the left crosshair. The stick is then
			// centred, and two frames pass before the crosshairs are compared.
			g.Run(() => Pad(1, "stick", "left", "-1", "0"));
			g.Until(() => player.LeftCrosshairPos.X < left.X - 10, "pad one moves the left crosshair");
			g.Run(() => Pad(1, "stick", "left", "0", "0"));
			g.Frames(2);
			var (left2, right2) = g.Run(() => (player.LeftCrosshairPos, player.RightCrosshairPos));
			Assert.Equal(right, right2); // each pad moves only its own crosshair
			// Pad two's right stick pushed fully up raises the right crosshair, since world Y
			// grows upward.
			g.Run(() => Pad(2, "stick", "right", "0", "1"));
			g.Until(() => player.RightCrosshairPos.Y > right.Y + 10, "pad two moves the right crosshair");
			g.Run(() => Pad(2, "stick", "right", "0", "0"));
			g.Frames(2);
			Assert.Equal(left2, g.Run(() => player.LeftCrosshairPos));
			// Pad one's weapon fires blue shots and pad two's fires red.
			foreach (var (pad, colour) in new[] { (1, DamageType.Blue), (2, DamageType.Red) })
			{
				// The trigger is released in the finally block, so a failed wait does not leave
				// pad one or pad two firing on.
				g.Run(() => Pad(pad, "trigger", "right", "1"));
				try
				{
					g.Until(() => g.World().OfType<Projectile>().Any(p => p.DamageType == colour), colour + " shots from pad " + pad, 3);
				}
				finally
				{
					g.Run(() => Pad(pad, "trigger", "right", "0"));
				}
				// The next pad's round begins with no shots left in the world.
				g.Until(() => !g.World().OfType<Projectile>().Any(), "the shots gone");
			}
		}
		finally
		{
			// Player two is reset and pad two unplugged even when the test fails, so later tests
			// see a single pad.
			g.Run(() => { GameCore.InputManager.ResetPlayer(PlayerIndex.Two); Pad(2, "unplug"); });
		}
	}

	[Fact] // 12
	public void Unplugging_the_pad_shows_the_disconnect_screen_until_it_is_back()
	{
		g.Play(7);
		g.Run(() => Pad(1, "unplug"));
		try
		{
			g.Until(() => g.Top() is DisconnectScreen, "please reconnect");
			// While the disconnect screen shows, the takeover does not grow.
			float t = g.Run(() => Gameplay.TakeoverAmount);
			g.Wait(0.5);
			Assert.Equal(t, g.Run(() => Gameplay.TakeoverAmount));
		}
		finally
		{
			// The pad is plugged back in even when an assertion fails, so later tests have a
			// controller.
			g.Run(() => Pad(1, "plug"));
		}
		g.Until(() => g.Top() is GameplayScreen, "play again");
		g.Run(() => Assert.True(GameCore.WorldManager.IsCurrentWorldActive));
	}

	[Fact] // 13
	public void Stats_and_preferences_survive_a_restart()
	{
		// The stats and preferences are saved, and then changed in memory. Only a reload from the
		// file can bring the saved values back.
		GameStats stats = g.FreshStats();
		g.Run(() =>
		{
			stats.SetLevelStats(3, 1234, 61.5f, new KillStats { jitter = 2 });
			stats.UnlockArea(3);
			Manager.UseVoicePrompts = false;
			GameCore.SoundManager.SoundVolume = 0.3f;
			Manager.SavePreferences();
			Manager.UseVoicePrompts = true;
			GameCore.SoundManager.SoundVolume = 1;
		});
		// the start again, with stats not yet loaded
		g.Show(() => { SetField(Manager, "gameStats", new GameStats()); return NewScreen("GetStorageDeviceScreen"); });
		g.Until(() => g.Top() is LogoScreen, "the logo");
		g.Run(() =>
		{
			GameStats loaded = Manager.GameStats;
			Assert.NotSame(stats, loaded);
			int score = 0; float time = 0; KillStats kills = null; string name = null;
			loaded.GetBestLevelStats(3, ref score, ref time, ref kills, ref name);
			Assert.Equal((1234, 61.5f, 2), (score, time, kills.jitter));
			Assert.True(loaded.IsAreaUnlocked(3));
			Assert.False(Manager.UseVoicePrompts);
			Assert.Equal(0.3f, GameCore.SoundManager.SoundVolume, 3);
			// The in-memory defaults are restored for later tests.
			Manager.UseVoicePrompts = true;
			GameCore.SoundManager.SoundVolume = 1;
		});
	}

	[Fact] // 14
	public void Beating_the_final_boss_wins_the_game_records_the_best_game_and_rolls_the_credits()
	{
		GameStats stats = g.FreshStats();
		// A current level of 31 means levels 1 to 30 are done, so Continue starts the final level.
		g.Run(() => stats.CurrentLevelNumber = 31); // 30 levels done
		g.Show(() => { Guide.SimulateTrialMode = false; return new MainMenuScreen(); });
		Assert.Equal("continueEntry", g.Focus());
		g.Press(1, "A");
		g.DismissTutorials();
		Assert.Equal(31, g.Run(() => Manager.CurrentLevelNumber));
		// Only the final boss is killed; other enemies may still be alive.
		g.Run(() => g.World().OfType<Enemy>().Single(e => e.EnemyType == EnemyType.FinalBoss).StartDying());
		g.Until(() => g.Top() is LevelOverScreen, "the game is won", 10);
		Assert.Equal(GameResult.GameWon, g.Run(() => Manager.GameResult));
		g.Run(() =>
		{
			// The best game score is at least as large as the best score of the current game's
			// level.
			Assert.True(stats.BestGameScore > 0 && stats.BestGameScore >= stats.BestCurrentLevelScore);
			// Winning ends the current game, so Continue would no longer be offered.
			Assert.False(stats.HasCurrentGame);
		});
		// Each of the three views needs a 0.8-second wait before its A.
		for (int view = 0; view < 3; view++) // level stats, game stats, the message
		{
			g.Wait(0.8);
			g.Press(1, "A");
		}
		// The credits appear with the main menu beneath them and the gameplay screen gone.
		g.Until(() => g.TopName() == "CreditsScreen" && g.Screens().OfType<MainMenuScreen>().Any() && Gameplay == null, "the credits over the main menu");
		Assert.Equal("Music_GameWon", g.Run(Music));
	}
}
