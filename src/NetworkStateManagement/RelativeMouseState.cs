// Skeleton
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement
{
    public struct RelativeMouseState
    {
        MouseState state;

        public RelativeMouseState(MouseState state, Viewport viewport)
        {
            this.state = new MouseState(state.X - viewport.X, state.Y - viewport.Y, state.ScrollWheelValue, state.LeftButton, state.MiddleButton, state.RightButton, state.XButton1, state.XButton2);
        }

        public int X { get { return state.X; } }
        public int Y { get { return state.Y; } }
        public int ScrollWheelValue { get { return state.ScrollWheelValue; } }

        public static implicit operator MouseState(RelativeMouseState r) { return r.state; }
    }
}
