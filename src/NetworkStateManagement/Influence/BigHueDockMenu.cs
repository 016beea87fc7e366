using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    /// <summary>
    /// The tutorial's spectrum: a hue dock over a larger area, with two items per hue byte.
    /// </summary>
    class BigHueDockMenu : HueDockMenu
    {
        public BigHueDockMenu(Rectangle area, int initialIndex)
            : base(area, initialIndex)
        {
        }
    }
}
