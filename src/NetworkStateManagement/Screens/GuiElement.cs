/*
 * Declares what a GUI element exposes: its LongDesc text and whether the mouse is over it.
 */
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Screens
{
    interface GuiElement
    {
        string LongDesc
        {
            get;
        }

        bool IsMouseOver
        {
            get;
        }
    }
}
