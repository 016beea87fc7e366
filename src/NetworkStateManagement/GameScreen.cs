// Skeleton
using System;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    internal abstract class GameScreen
    {
        public bool IsPopup { get; protected set; }
        public bool IsToast { get; protected set; }
        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }
        public float TransitionPosition { get; protected set; }
        public byte TransitionAlpha { get { return (byte)(255 - TransitionPosition * 255); } }
        public ScreenState ScreenState { get; protected set; }
        public bool IsExiting { get; protected internal set; }
        public bool IsActive { get { return true; } }
        public PlayerIndex? ControllingPlayer { get; internal set; }
        public ScreenManager ScreenManager { get; internal set; }
        public virtual bool IsAcceptingTextInput { get { return false; } }
        internal virtual bool ConsumedInput() { return false; }
        public virtual void TransitionedOn() { }
        public virtual void TransitionedOff() { }
        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) { }
        public virtual void HandleInput(InputState input) { }
        public virtual void Draw(GameTime gameTime) { }
        public void ExitScreen() { }
    }
}
