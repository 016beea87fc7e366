// Skeleton
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    internal class HueDockMenu : DockMenu
    {
        public HueDockMenu(Rectangle area, int initialIndex) : base(area, initialIndex, null, null) { }
        public float Width { get { return 0; } }
        public void SetSelected(int index) { Select(index); }
        public void SetActive(int index, bool active) { }
        public void ConfirmActive() { }
    }
}
