using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    /// <summary>
    /// A dock of HueDockMenuItems, one per hue. Hues switched off with SetActive are drawn grey
    /// and can't be chosen.
    /// </summary>
    class HueDockMenu : DockMenu
    {
        public HueDockMenu(Rectangle area, int initialIndex)
            : base(area, initialIndex, null, null)
        {
        }

        /// <summary>
        /// The width of the dock, which its items share.
        /// </summary>
        public float Width { get { return area.Width; } }

        public void SetSelected(int index)
        {
            Select(index);
        }

        public void SetActive(int index, bool active)
        {
            ((HueDockMenuItem)_items[index]).Active = active;
        }

        /// <summary>
        /// Moves the choice off a hue that is no longer active, to the nearest active one.
        /// </summary>
        public void ConfirmActive()
        {
            for (int step = 0; step < Count && !IsActive(SelectedIndex); step++)
            {
                if (IsActive(SelectedIndex + step))
                    Select(SelectedIndex + step);
                else if (IsActive(SelectedIndex - step))
                    Select(SelectedIndex - step);
            }
        }

        public override void Update(float deltaInSec, InputState input)
        {
            int before = SelectedIndex;
            base.Update(deltaInSec, input);
            if (!IsActive(SelectedIndex))
                Select(before);
        }

        bool IsActive(int index)
        {
            return index >= 0 && index < Count && ((HueDockMenuItem)_items[index]).Active;
        }
    }
}
