// Skeleton
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    internal class BigHueDockMenu : HueDockMenu
    {
        public BigHueDockMenu(Rectangle area, int initialIndex) : base(area, initialIndex) { }
    }
}
