// Stand-in for the Xbox 360 gamepads this machine lacks: attaches SDL virtual game controllers in the game's own process
// (through the SDL2 that MonoGame DesktopGL ships and loads, so MonoGame's GamePad sees them as game controllers), plays a
// timed script on them from a background thread (SDL takes its joystick lock in every call used here), and runs the game's
// real start, Lamingtons_Zero.Program.Main, on the main thread.
//
// Run:  PadLauncher <script file | inline script> [game args...]
// Script: one step a line (';' also ends a step, '#' starts a comment):   <seconds> <pad> <action> [args]
//   seconds  time since launch; steps at 0 happen before the game starts     pad  1..8, the launcher's own pad number
//            (a step waits until the game has had a frame with the step before, so late frames delay, never drop)
//   plug | unplug                 attach / detach the pad; MonoGame gives a plugged pad the lowest free PlayerIndex
//   press B | release B | tap B   B is an XNA Buttons name: A B X Y Back BigButton Start LeftStick RightStick
//                                 LeftShoulder RightShoulder DPadUp DPadDown DPadLeft DPadRight; tap releases 0.1 s later
//   stick left|right X Y          -1..1 each, Y up is positive (as in XNA)
//   trigger left|right V          0..1
//   quit                          asks the game to close (SDL_QUIT); the pad number is ignored
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

unsafe static class PadLauncher
{
	const string Sdl = "SDL2";
	[DllImport(Sdl)] static extern int SDL_Init(uint flags);
	[DllImport(Sdl)] static extern int SDL_SetHint(string name, string value);
	[DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref Desc desc);
	[DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
	[DllImport(Sdl)] static extern int SDL_NumJoysticks();
	[DllImport(Sdl)] static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
	[DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
	[DllImport(Sdl)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
	[DllImport(Sdl)] static extern void SDL_JoystickClose(IntPtr joystick);
	[DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
	[DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
	[DllImport(Sdl)] static extern int SDL_PushEvent(byte[] sdlEvent);
	[DllImport(Sdl)] static extern IntPtr SDL_GetError();

	// SDL_VirtualJoystickDesc (SDL 2.24+, version 1)
	struct Desc
	{
		public ushort version, type, naxes, nbuttons, nhats, vendor, product, padding;
		public uint buttonMask, axisMask;
		public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLed, sendEffect;
	}

	// SDL_GameControllerButton order; the virtual driver maps button i to the i-th controller button
	static readonly string[] buttons = { "A", "B", "X", "Y", "Back", "BigButton", "Start", "LeftStick", "RightStick",
		"LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
	static readonly IntPtr[] pads = new IntPtr[9];
	static readonly int[] pumps = new int[9]; // SDL updates of each pad, counted by OnUpdate
	static readonly IntPtr padName = Marshal.StringToHGlobalAnsi("Virtual Pad");

	public static void Main(string[] args)
	{
		// load the very libSDL2 file MonoGame's FuncLoader loads, not a system copy
		NativeLibrary.SetDllImportResolver(typeof(PadLauncher).Assembly, (name, assembly, path) =>
		{
			string dir = Path.GetDirectoryName(typeof(Microsoft.Xna.Framework.Game).Assembly.Location);
			foreach (string sub in new[] { "x64", Path.Combine("runtimes", "linux-x64", "native"), "" })
				if (File.Exists(Path.Combine(dir, sub, "libSDL2-2.0.so.0")))
					return NativeLibrary.Load(Path.Combine(dir, sub, "libSDL2-2.0.so.0"));
			return NativeLibrary.Load("libSDL2-2.0.so.0");
		});
		var clock = Stopwatch.StartNew();
		var steps = new List<(double time, int pad, string[] words)>();
		foreach (string line in (File.Exists(args[0]) ? File.ReadAllText(args[0]) : args[0]).Split('\n').SelectMany(l => l.Split('#')[0].Split(';')))
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length < 3)
				continue;
			double time = double.Parse(w[0], CultureInfo.InvariantCulture);
			steps.Add((time, int.Parse(w[1]), w[2..]));
			if (w[2] == "tap")
				steps.Add((time + 0.1, int.Parse(w[1]), new[] { "release", w[3] }));
		}
		steps = steps.OrderBy(s => s.time).ToList();

		// SDL drops pad input while the game window lacks keyboard focus; the script drives it regardless
		SDL_SetHint("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
		SDL_Init(0x200 | 0x2000); // JOYSTICK | GAMECONTROLLER; MonoGame's own SDL_Init only adds to their count
		foreach (var s in steps.TakeWhile(s => s.time <= 0))
			Apply(s.time, s.pad, s.words);
		new Thread(() =>
		{
			foreach (var s in steps.SkipWhile(s => s.time <= 0))
			{
				double wait = s.time - clock.Elapsed.TotalSeconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				int before = Volatile.Read(ref pumps[s.pad]);
				Apply(s.time, s.pad, s.words);
				// hold each state until SDL has updated the pad twice, so the game reads it in a frame even when a frame
				// (a screen loading) or this thread runs late: a tap's press and release must not fall between two frames
				SpinWait.SpinUntil(() => Volatile.Read(ref pumps[s.pad]) >= before + 2 || pads[s.pad] == IntPtr.Zero);
			}
		}) { IsBackground = true }.Start();
		Lamingtons_Zero.Program.Main(args[1..]);
	}

	static void Apply(double time, int pad, string[] w)
	{
		Console.Error.WriteLine("[pads] " + time.ToString(CultureInfo.InvariantCulture) + " pad " + pad + " " + string.Join(" ", w));
		IntPtr joy = pads[pad];
		int result = 0;
		switch (w[0])
		{
			case "plug":
				var desc = new Desc { version = 1, type = 1, naxes = 6, nbuttons = (ushort)buttons.Length, name = padName,
					userdata = pad, update = (IntPtr)(delegate* unmanaged<IntPtr, void>)&OnUpdate };
				int index = SDL_JoystickAttachVirtualEx(ref desc); // type 1: SDL_JOYSTICK_TYPE_GAMECONTROLLER
				pads[pad] = joy = index < 0 ? IntPtr.Zero : SDL_JoystickOpen(index);
				result = joy == IntPtr.Zero ? -1 : SDL_JoystickSetVirtualAxis(joy, 4, short.MinValue) | SDL_JoystickSetVirtualAxis(joy, 5, short.MinValue);
				break;
			case "unplug":
				int id = SDL_JoystickInstanceID(joy);
				for (int i = 0; i < SDL_NumJoysticks(); i++)
					if (SDL_JoystickGetDeviceInstanceID(i) == id)
						result = SDL_JoystickDetachVirtual(i);
				SDL_JoystickClose(joy);
				pads[pad] = IntPtr.Zero;
				break;
			case "press":
			case "tap":
			case "release":
				result = SDL_JoystickSetVirtualButton(joy, Array.IndexOf(buttons, w[1]), (byte)(w[0] == "release" ? 0 : 1));
				break;
			case "stick":
				int axis = w[1] == "left" ? 0 : 2; // LEFTX, LEFTY, RIGHTX, RIGHTY; SDL's Y points down
				result = SDL_JoystickSetVirtualAxis(joy, axis, (short)Math.Round(Number(w[2]) * 32767))
					| SDL_JoystickSetVirtualAxis(joy, axis + 1, (short)Math.Round(-Number(w[3]) * 32767));
				break;
			case "trigger": // TRIGGERLEFT, TRIGGERRIGHT: the full axis range is 0..1
				result = SDL_JoystickSetVirtualAxis(joy, w[1] == "left" ? 4 : 5, (short)Math.Round(Number(w[2]) * 65535 - 32768));
				break;
			case "quit":
				var quit = new byte[56];
				quit[1] = 1; // SDL_QUIT = 0x100
				result = SDL_PushEvent(quit) - 1;
				break;
			default:
				result = -1;
				break;
		}
		if (result < 0)
			Console.Error.WriteLine("[pads] failed: " + Marshal.PtrToStringAnsi(SDL_GetError()));
	}

	// the virtual pad's Update callback: SDL calls it on the game's thread each time it reads the pads (every frame)
	[UnmanagedCallersOnly]
	static void OnUpdate(IntPtr pad) => Interlocked.Increment(ref pumps[(int)pad]);

	static double Number(string s) => Math.Clamp(double.Parse(s, CultureInfo.InvariantCulture), -1, 1);
}
