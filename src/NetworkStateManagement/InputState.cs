using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement
{
    /// <summary>
    /// Reads the keyboard, mouse and gamepads once a frame and keeps the previous frame's
    /// states, so that screens can ask for presses that are new this frame. The mouse is measured
    /// from the game viewport. There is one keyboard, shared by every player.
    /// </summary>
    class InputState
    {
        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;
        readonly GamePadState[] lastGamePadStates = new GamePadState[4];

        public RelativeMouseState CurrentMouseState;
        public RelativeMouseState LastMouseState;
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[4];
        public readonly bool[] GamePadWasConnected = new bool[4];

        /// <summary>
        /// Reads the devices. The last mouse state is measured again from this frame's viewport,
        /// since screens may have measured it from their own.
        /// </summary>
        public void Update(Viewport viewport)
        {
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();
            LastMouseState = new RelativeMouseState(CurrentMouseState, viewport);
            CurrentMouseState = new RelativeMouseState(Mouse.GetState(), viewport);
            for (int i = 0; i < 4; i++)
            {
                lastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        /// <summary>
        /// A button pressed this frame and not the last: left (true) or right (false).
        /// </summary>
        public bool IsNewMouseClick(bool left)
        {
            if (left)
                return CurrentMouseState.LeftButton == ButtonState.Pressed && LastMouseState.LeftButton == ButtonState.Released;
            return CurrentMouseState.RightButton == ButtonState.Pressed && LastMouseState.RightButton == ButtonState.Released;
        }

        /// <summary>
        /// A key pressed this frame. The keyboard belongs to the controlling player, or to player
        /// one when any player may answer.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return currentKeyboardState.IsKeyDown(key) && lastKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// A gamepad button pressed this frame, on the controlling player's pad or on any pad.
        /// </summary>
        bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < 4; i++)
            {
                playerIndex = (PlayerIndex)i;
                if ((controllingPlayer == null || controllingPlayer == playerIndex) &&
                    CurrentGamePadStates[i].IsButtonDown(button) && lastGamePadStates[i].IsButtonUp(button))
                    return true;
            }
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        internal bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex);
        }

        internal bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape or the pad's start button pauses the game.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}
