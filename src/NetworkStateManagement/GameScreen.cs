using System;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    /// <summary>
    /// A layer of the game (a menu, the game itself, a popup). The ScreenManager updates, feeds
    /// input to and draws the screens in its list, bottom first, and moves each one through its
    /// transitions on and off.
    /// </summary>
    abstract class GameScreen
    {
        bool otherScreenHasFocus;

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// Popups leave the screens below them drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// A toast takes no focus: the screen below keeps it, and gets the input as well unless
        /// the toast reports that it consumed that frame's input.
        /// </summary>
        public bool IsToast { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// Set by ExitScreen: the screen transitions off and is then removed.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// Whether this screen has the focus and is on or coming on.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The player whose input the screen answers, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// True while the screen takes typed text; the screen manager's keys and the toasts
        /// above it then get no input.
        /// </summary>
        public virtual bool IsAcceptingTextInput
        {
            get { return false; }
        }

        /// <summary>
        /// Asked after HandleInput: whether a toast used this frame's input, so that the screen
        /// below does not get it.
        /// </summary>
        internal virtual bool ConsumedInput()
        {
            return false;
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Called once the transition on has ended.
        /// </summary>
        public virtual void TransitionedOn() { }

        /// <summary>
        /// Called once the transition off has ended, whether the screen is then hidden or removed.
        /// </summary>
        public virtual void TransitionedOff() { }

        /// <summary>
        /// Runs every frame, also while the screen is covered or hidden, and moves the transition.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;
            bool off = IsExiting || coveredByOtherScreen;
            if (UpdateTransition(gameTime, off ? TransitionOffTime : TransitionOnTime, off ? 1 : -1))
            {
                ScreenState = off ? ScreenState.TransitionOff : ScreenState.TransitionOn;
            }
            else if (off)
            {
                // A screen already hidden has been told, so it exits without a second call.
                if (ScreenState != ScreenState.Hidden)
                    TransitionedOff();
                ScreenState = ScreenState.Hidden;
                if (IsExiting)
                    ScreenManager.RemoveScreen(this);
            }
            else
            {
                if (ScreenState != ScreenState.Active)
                    TransitionedOn();
                ScreenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition toward 0 (direction -1) or 1 (direction 1); false once there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition += delta * direction;
            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called only while the screen has the input (see ScreenManager.Update).
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Transitions the screen off and removes it afterwards.
        /// </summary>
        public void ExitScreen()
        {
            IsExiting = true;
        }
    }
}
