// Runs the real game once per test run: MyGameCore on its own thread, with a component that runs the tests' actions
// on the game thread at the start of each frame. Pads are the pad launcher's SDL virtual pads (stubs/PadLauncher),
// keyboard and mouse are real X input through xdotool. Saves go to a temporary XNA_STORAGE_PATH.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Lamingtons_Zero;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using ObdaRix;
using ObdaRix.Screen;
using ObdaRix.World;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameHost> { }

public sealed class GameHost : IDisposable
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	static readonly Type launcher = Type.GetType("PadLauncher, PadLauncher", true);

	public readonly string StoragePath = Path.Combine(Path.GetTempPath(), "lz-tests-" + Environment.ProcessId);
	public string SavePath => Path.Combine(StoragePath, "LamingtonsZero", "lamingtonszero.sav");
	public readonly List<string> TopHistory = new List<string>();
	public MyGameCore Game;
	public long Frame; // frames drawn
	public double Seconds; // game time, summed over the updates
	public Action Watch; // runs on the game thread each update
	readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
	readonly Thread thread;
	Exception crash;

	/// <summary>Runs the queued actions in the first update of each frame, right after SDL has read the input devices.</summary>
	class Driver : DrawableGameComponent
	{
		readonly GameHost host;
		bool drawn = true;
		public Driver(Game game, GameHost host) : base(game) { this.host = host; }
		public override void Draw(GameTime gameTime) => drawn = true;
		public override void Update(GameTime gameTime)
		{
			host.Seconds += gameTime.ElapsedGameTime.TotalSeconds;
			string top = GameCore.ScreenManager == null ? null : host.Screens().LastOrDefault()?.GetType().Name;
			if (top != null && (host.TopHistory.Count == 0 || host.TopHistory[^1] != top))
				host.TopHistory.Add(top);
			host.Watch?.Invoke();
			if (!drawn)
				return;
			drawn = false;
			host.Frame++;
			while (host.actions.TryDequeue(out Action action))
				action();
		}
	}

	public GameHost()
	{
		Directory.CreateDirectory(StoragePath);
		Environment.SetEnvironmentVariable("XNA_STORAGE_PATH", StoragePath);
		// the launcher's SDL calls must reach the libSDL2 that MonoGame loads, as the launcher's Main arranges
		NativeLibrary.SetDllImportResolver(launcher.Assembly, (name, assembly, path) =>
			NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0")));
		thread = new Thread(() =>
		{
			try
			{
				Game = new MyGameCore();
				Game.Components.Add(new Driver(Game, this));
				Game.Run();
			}
			catch (Exception e)
			{
				crash = e;
			}
		}) { IsBackground = true, Name = "game" };
		thread.Start();
		Run(() => { launcher.GetMethod("SDL_SetHint", Any).Invoke(null, new object[] { "SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1" }); Pad(1, "plug"); });
		Until(() => TopHistory.Contains("StartScreen"), "the start screen", 30);
	}

	public void Dispose()
	{
		if (crash == null && thread.IsAlive)
			actions.Enqueue(() => Game.Exit());
		thread.Join(10000);
		try { Directory.Delete(StoragePath, true); } catch { }
	}

	/// <summary>Runs f on the game thread at the start of the next frame and returns its result.</summary>
	public T Run<T>(Func<T> f)
	{
		if (Thread.CurrentThread == thread)
			return f();
		T result = default;
		Exception error = null;
		using var done = new ManualResetEventSlim();
		actions.Enqueue(() => { try { result = f(); } catch (Exception e) { error = e; } done.Set(); });
		var clock = Stopwatch.StartNew();
		while (!done.Wait(50))
		{
			if (crash != null || !thread.IsAlive)
				throw new Exception("the game has ended", crash);
			if (clock.Elapsed.TotalSeconds > 60)
				throw new TimeoutException("the game had no frame for 60 s");
		}
		if (error != null)
			throw error is TargetInvocationException ? error.InnerException : error;
		return result;
	}

	public void Run(Action a) => Run(() => { a(); return 0; });

	/// <summary>Waits frame by frame until the condition holds; fails after timeout seconds of game time.</summary>
	public void Until(Func<bool> condition, string what, double timeout = 20)
	{
		double end = Run(() => Seconds) + timeout;
		while (true)
		{
			var (done, now) = Run(() => (condition(), Seconds));
			if (done)
				return;
			if (now > end)
				throw new TimeoutException("not within " + timeout + " s: " + what + " (top screen " + Run(() => TopName()) + ")");
		}
	}

	public void Frames(int n)
	{
		long end = Run(() => Frame) + n;
		while (Run(() => Frame) < end) { }
	}

	public void Wait(double seconds)
	{
		double end = Run(() => Seconds) + seconds;
		while (Run(() => Seconds) < end) { }
	}

	// --- input: a pad button, stick or trigger through the launcher; a key or mouse button through xdotool; held across frames
	/// <summary>A launcher script step on pad 1..8: plug, unplug, press B, release B, stick left|right X Y, trigger left|right V.</summary>
	public static void Pad(int pad, string action, params string[] args)
		=> launcher.GetMethod("Apply", Any).Invoke(null, new object[] { 0.0, pad, new[] { action }.Concat(args).ToArray() });

	public void Press(int pad, string button)
	{
		Run(() => Pad(pad, "press", button));
		Frames(3);
		Run(() => Pad(pad, "release", button));
		Frames(2);
	}

	public static void X(params string[] args)
	{
		using var p = Process.Start("xdotool", args);
		p.WaitForExit();
		Assert.Equal(0, p.ExitCode);
	}

	public void Key(string key)
	{
		X("keydown", key);
		Frames(3);
		X("keyup", key);
		Frames(2);
	}

	// --- the game's state
	static FieldInfo FieldOf(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
			if (t.GetField(name, Any) is FieldInfo f)
				return f;
		throw new MissingFieldException(name);
	}
	/// <summary>A private field, read sparingly where the game shows the state only on screen.</summary>
	public static object Field(object o, string name) => FieldOf(o.GetType(), name).GetValue(o);
	public static void SetField(object o, string name, object value) => FieldOf(o.GetType(), name).SetValue(o, value);
	public static object Call(object o, string name, params object[] args)
	{
		try { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	public static GameManager Manager => MyGameCore.GameManager;
	public static GameplayScreen Gameplay => MyGameCore.GameManager.GameplayScreen;
	public List<GameScreen> Screens() => (List<GameScreen>)Field(GameCore.ScreenManager, "screens");
	public GameScreen Top() => Screens().LastOrDefault(s => !(bool)Field(s, "isExiting"));
	public string TopName() => Top()?.GetType().Name;
	public List<WorldObject> World() => (List<WorldObject>)Field(GameCore.WorldManager, "worldObjects");
	public static bool Playing() => Gameplay != null && Field(Gameplay, "levelState").ToString() == "Playing";
	public static GameScreen NewScreen(string name, params object[] args)
		=> (GameScreen)Activator.CreateInstance(Type.GetType("Lamingtons_Zero." + name + ", LamingtonsZero", true), Any, null, args, null);

	/// <summary>Entries of the top menu screen by texture file name, and the one with the focus.</summary>
	public List<MenuEntry> Entries() => Run(() => ((IList<MenuEntry>)Top().GetType().GetProperty("MenuEntries", Any).GetValue(Top())).ToList());
	public static string Name(MenuEntry e) => Path.GetFileName(e.TextureName);
	public string Focus() => Name(Entries().Single(e => e.HasFocus));

	/// <summary>Replaces every screen with a new one, made on the game thread; the trial is back on and player two unbound.</summary>
	public void Show(Func<GameScreen> make)
	{
		GameScreen screen = Run(() =>
		{
			Guide.SimulateTrialMode = true;
			Watch = null;
			Manager.PlayMode = PlayMode.OnePlayer;
			GameCore.InputManager.ResetPlayer(PlayerIndex.Two);
			GameCore.ScreenManager.DestroyAllScreens();
			GameScreen s = make();
			GameCore.ScreenManager.AddScreen(s);
			return s;
		});
		Until(() => Screens().Contains(screen) || (bool)Field(screen, "isExiting"), screen.GetType().Name);
		Frames(1);
	}

	/// <summary>Starts a level in one player, with its tutorials dismissed by A as a player does.</summary>
	public void Play(int level)
	{
		Show(() => { Manager.CurrentLevelNumber = level; return new GameplayScreen(); });
		DismissTutorials();
	}

	public List<string> DismissTutorials()
	{
		var cues = new List<string>();
		while (true)
		{
			Until(() => Playing() || Top() is TutorialScreen, "a tutorial or play");
			var tutorial = Run(() => Top() is TutorialScreen t ? (Level.Tutorial)Field(t, "tutorial") : null);
			if (tutorial == null)
				return cues;
			cues.Add(tutorial.cueName);
			Wait(0.65);
			Press(1, "A");
		}
	}

	/// <summary>Stats from a fresh save file, put in the running game as its start would load them.</summary>
	public GameStats FreshStats() => Run(() =>
	{
		File.Delete(SavePath);
		var stats = Load();
		SetField(Manager, "gameStats", stats);
		return stats;
	});

	/// <summary>A new GameStats loaded from the save file, as at the next start.</summary>
	public GameStats Load() => Run(() =>
	{
		var stats = new GameStats();
		stats.StorageDevice = new StorageDevice();
		stats.LoadData();
		return stats;
	});

	public List<Enemy> Enemies() => Run(() => World().OfType<Enemy>().Where(e => e.IsAlive).ToList());
}
