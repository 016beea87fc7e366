using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement
{
    /// <summary>
    /// The mouse as seen from a viewport: X and Y are measured from the viewport's top-left
    /// corner, while the whole-screen state is kept so that the same mouse can be measured again
    /// from another viewport.
    /// </summary>
    struct RelativeMouseState
    {
        MouseState state;

        public RelativeMouseState(MouseState state, Viewport viewport)
        {
            this.state = state;
            X = state.X - viewport.X;
            Y = state.Y - viewport.Y;
        }

        /// <summary>
        /// Measures the same mouse from another viewport.
        /// </summary>
        public RelativeMouseState(RelativeMouseState relative, Viewport viewport)
            : this(relative.state, viewport)
        {
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public ButtonState LeftButton { get { return state.LeftButton; } }
        public ButtonState RightButton { get { return state.RightButton; } }
        public int ScrollWheelValue { get { return state.ScrollWheelValue; } }
    }
}
