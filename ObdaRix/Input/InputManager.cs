#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Helper;
#endregion

namespace ObdaRix.Input
{
    /// <summary>
    /// Reads the pads, keyboard and mouse once per update and answers whether something was
    /// pressed or released this frame. Logical players are bound to physical pads by SetPlayer;
    /// menu queries take any pad, the keyboard and the mouse.
    /// </summary>
    public class InputManager : GameComponent
    {
        #region Fields
        private const int MAX_PADS = 4;
        /// <summary>
        /// How far a trigger must be pulled to count as pressed, as in XNA.
        /// </summary>
        private const float TRIGGER_THRESHOLD = 30f / 255f;

        private GamePadState[] padStates = new GamePadState[MAX_PADS];
        private GamePadState[] lastPadStates = new GamePadState[MAX_PADS];
        private KeyboardState keyState;
        private KeyboardState lastKeyState;
        private MouseState mouseState;
        private MouseState lastMouseState;

        /// <summary>
        /// The pad index bound to each player, or -1. Player one starts on the first pad.
        /// </summary>
        private int[] playerPads = { 0, -1, -1, -1 };
        private float[] vibrationTimes = new float[MAX_PADS];
        private bool useController;
        private bool waitingForReconnect;

        /// <summary>
        /// Keeps the cursor inside the window (GameCoreParams.containMouse).
        /// </summary>
        internal bool containMouse;
        #endregion

        #region Events
        /// <summary>
        /// Raised when a pad bound to a player is unplugged.
        /// </summary>
        public event EventHandler<EventArgs> ControllerDisconnected;

        /// <summary>
        /// Raised when every bound pad is connected again after a disconnection.
        /// </summary>
        public event EventHandler<EventArgs> AllControllersReconnected;
        #endregion

        #region Properties
        /// <summary>
        /// Number of pads connected now.
        /// </summary>
        public int NumberActiveControllers
        {
            get
            {
                int count = 0;
                foreach (GamePadState state in padStates)
                {
                    if (state.IsConnected)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// True when player one last used the pad, false when the keyboard or mouse was used
        /// last, so the mouse aims.
        /// </summary>
        public bool UseController
        {
            get { return useController; }
        }

        /// <summary>
        /// Cursor position in window pixels.
        /// </summary>
        public Vector2 MousePos
        {
            get { return new Vector2(mouseState.X, mouseState.Y); }
        }

        public bool IsMouseButtonLeftPress
        {
            get { return mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released; }
        }

        public bool IsMouseButtonLeftRelease
        {
            get { return mouseState.LeftButton == ButtonState.Released && lastMouseState.LeftButton == ButtonState.Pressed; }
        }

        public bool IsMouseButtonRightPress
        {
            get { return mouseState.RightButton == ButtonState.Pressed && lastMouseState.RightButton == ButtonState.Released; }
        }

        public bool IsMouseButtonRightRelease
        {
            get { return mouseState.RightButton == ButtonState.Released && lastMouseState.RightButton == ButtonState.Pressed; }
        }

        /// <summary>
        /// Menu moves: the DPad or a flick of the left stick on any pad, or the arrow keys.
        /// </summary>
        public bool MenuUp
        {
            get { return IsButtonPress(Buttons.DPadUp) || IsButtonPress(Buttons.LeftThumbstickUp) || IsKeyPress(Keys.Up); }
        }

        public bool MenuDown
        {
            get { return IsButtonPress(Buttons.DPadDown) || IsButtonPress(Buttons.LeftThumbstickDown) || IsKeyPress(Keys.Down); }
        }

        public bool MenuLeft
        {
            get { return IsButtonPress(Buttons.DPadLeft) || IsButtonPress(Buttons.LeftThumbstickLeft) || IsKeyPress(Keys.Left); }
        }

        public bool MenuRight
        {
            get { return IsButtonPress(Buttons.DPadRight) || IsButtonPress(Buttons.LeftThumbstickRight) || IsKeyPress(Keys.Right); }
        }

        /// <summary>
        /// A on any pad, Enter, Space or a left click. Start is left to the screens that pause or
        /// resume with it.
        /// </summary>
        public bool MenuSelect
        {
            get { return IsButtonPress(Buttons.A) || IsKeyPress(Keys.Enter) || IsKeyPress(Keys.Space) || IsMouseButtonLeftPress; }
        }

        /// <summary>
        /// B or Back on any pad, or Escape.
        /// </summary>
        public bool MenuCancel
        {
            get { return IsButtonPress(Buttons.B) || IsButtonPress(Buttons.Back) || IsKeyPress(Keys.Escape); }
        }

        /// <summary>
        /// Start on any pad, or Escape.
        /// </summary>
        public bool PauseGame
        {
            get { return IsButtonPress(Buttons.Start) || IsKeyPress(Keys.Escape); }
        }
        #endregion

        #region Initialization
        public InputManager()
            : base(GameCore.Game)
        {
        }
        #endregion

        #region Players
        /// <summary>
        /// Binds the player to the pad that pressed the button this frame, unless another player
        /// has that pad. A press from the keyboard or mouse keeps the binding and lets the mouse
        /// aim.
        /// </summary>
        public void SetPlayer(PlayerIndex player, Buttons button)
        {
            for (int pad = 0; pad < MAX_PADS; pad++)
            {
                int owner = Array.IndexOf(playerPads, pad);
                if (IsPadButtonPress(button, pad) && (owner < 0 || owner == (int)player))
                {
                    playerPads[(int)player] = pad;
                    useController = true;
                    return;
                }
            }
            useController = false;
        }

        /// <summary>
        /// Unbinds the player; its queries then answer false or zero.
        /// </summary>
        public void ResetPlayer(PlayerIndex player)
        {
            playerPads[(int)player] = -1;
        }

        /// <summary>
        /// Runs the player's pad motors for a time in seconds.
        /// </summary>
        public void SetVibration(PlayerIndex player, float leftMotor, float rightMotor, float seconds)
        {
            int pad = playerPads[(int)player];
            if (pad >= 0)
            {
                GamePad.SetVibration(pad, leftMotor, rightMotor);
                vibrationTimes[pad] = seconds;
            }
        }
        #endregion

        #region Queries
        /// <summary>
        /// True if any pad pressed the button this frame.
        /// </summary>
        public bool IsButtonPress(Buttons button)
        {
            for (int pad = 0; pad < MAX_PADS; pad++)
            {
                if (IsPadButtonPress(button, pad))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True if the player's pad pressed the button this frame.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex player)
        {
            int pad = playerPads[(int)player];
            return pad >= 0 && IsPadButtonPress(button, pad);
        }

        /// <summary>
        /// True if the player's pad released the button this frame.
        /// </summary>
        public bool IsButtonRelease(Buttons button, PlayerIndex player)
        {
            int pad = playerPads[(int)player];
            return pad >= 0 && !IsButtonDown(padStates[pad], button) && IsButtonDown(lastPadStates[pad], button);
        }

        public bool IsKeyPress(Keys key)
        {
            return keyState.IsKeyDown(key) && lastKeyState.IsKeyUp(key);
        }

        public Vector2 LeftThumbstick(PlayerIndex player)
        {
            int pad = playerPads[(int)player];
            return pad >= 0 ? padStates[pad].ThumbSticks.Left : Vector2.Zero;
        }

        public Vector2 RightThumbstick(PlayerIndex player)
        {
            int pad = playerPads[(int)player];
            return pad >= 0 ? padStates[pad].ThumbSticks.Right : Vector2.Zero;
        }

        private bool IsPadButtonPress(Buttons button, int pad)
        {
            return IsButtonDown(padStates[pad], button) && !IsButtonDown(lastPadStates[pad], button);
        }

        /// <summary>
        /// Triggers count as buttons once pulled past the threshold.
        /// </summary>
        private static bool IsButtonDown(GamePadState state, Buttons button)
        {
            if (button == Buttons.LeftTrigger)
                return state.Triggers.Left > TRIGGER_THRESHOLD;
            if (button == Buttons.RightTrigger)
                return state.Triggers.Right > TRIGGER_THRESHOLD;
            return state.IsButtonDown(button);
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            for (int pad = 0; pad < MAX_PADS; pad++)
            {
                lastPadStates[pad] = padStates[pad];
                padStates[pad] = GamePad.GetState(pad);

                if (vibrationTimes[pad] > 0)
                {
                    vibrationTimes[pad] -= gameTime.GetElapsedSeconds();
                    if (vibrationTimes[pad] <= 0)
                        GamePad.SetVibration(pad, 0, 0);
                }
            }

            lastKeyState = keyState;
            keyState = Keyboard.GetState();
            lastMouseState = mouseState;
            mouseState = Mouse.GetState();

            if (containMouse && Game.IsActive)
            {
                Viewport viewport = GameCore.Viewport;
                int x = MathHelper.Clamp(mouseState.X, 0, viewport.Width - 1);
                int y = MathHelper.Clamp(mouseState.Y, 0, viewport.Height - 1);
                if (x != mouseState.X || y != mouseState.Y)
                {
                    Mouse.SetPosition(x, y);
                    mouseState = new MouseState(x, y, mouseState.ScrollWheelValue, mouseState.LeftButton,
                        mouseState.MiddleButton, mouseState.RightButton, mouseState.XButton1, mouseState.XButton2);
                }
            }

            // Whatever player one used last, pad or keyboard and mouse, decides how to aim.
            if (mouseState.X != lastMouseState.X || mouseState.Y != lastMouseState.Y ||
                IsMouseButtonLeftPress || IsMouseButtonRightPress ||
                keyState.GetPressedKeyCount() > lastKeyState.GetPressedKeyCount())
            {
                useController = false;
            }
            else if (playerPads[0] >= 0)
            {
                GamePadState state = padStates[playerPads[0]];
                if (state.Buttons != lastPadStates[playerPads[0]].Buttons || state.DPad != lastPadStates[playerPads[0]].DPad ||
                    state.ThumbSticks.Left != Vector2.Zero || state.ThumbSticks.Right != Vector2.Zero ||
                    IsButtonDown(state, Buttons.LeftTrigger) || IsButtonDown(state, Buttons.RightTrigger))
                {
                    useController = true;
                }
            }

            UpdateConnections();

            base.Update(gameTime);
        }

        /// <summary>
        /// Raises ControllerDisconnected when a bound pad is unplugged, then
        /// AllControllersReconnected once every bound pad is connected again.
        /// </summary>
        private void UpdateConnections()
        {
            bool disconnected = false;
            bool allConnected = true;
            foreach (int pad in playerPads)
            {
                if (pad >= 0)
                {
                    disconnected |= lastPadStates[pad].IsConnected && !padStates[pad].IsConnected;
                    allConnected &= padStates[pad].IsConnected;
                }
            }

            if (disconnected)
            {
                waitingForReconnect = true;
                if (ControllerDisconnected != null)
                {
                    ControllerDisconnected(this, EventArgs.Empty);
                }
            }
            else if (waitingForReconnect && allConnected)
            {
                waitingForReconnect = false;
                if (AllControllersReconnected != null)
                {
                    AllControllersReconnected(this, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
