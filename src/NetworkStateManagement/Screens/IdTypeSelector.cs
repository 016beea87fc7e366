using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Picks the three parts of an id's ship, agility, resistance and speed, each 0 to 3, within
    /// the ego budget of the settings it was built with. The area holds one column per part and
    /// four rows, level 3 at the top down to level 0; a click on a cell takes that level when the
    /// three levels together fit the budget. Ship bytes pack the parts as bits 0-1 agility, 2-3
    /// resistance and 4-5 speed.
    /// </summary>
    class IdTypeSelector : GuiElement
    {
        static readonly string[] partDescs = {
            "Agility: how sharply your ids turn toward their target.",
            "Resistance: how much influence it takes to convert your ids.",
            "Speed: how fast your ids fly." };

        Rectangle area;
        SoundEffect click;
        Texture2D background, checkmark;
        GameSettings settings;
        byte ship;
        int overPart = -1;

        public IdTypeSelector(Rectangle area, SoundEffect click, Texture2D background, Texture2D checkmark, GameSettings settings)
        {
            this.area = area;
            this.click = click;
            this.background = background;
            this.checkmark = checkmark;
            this.settings = settings;
        }

        /// <summary>
        /// The chosen ship, cut down to the ego budget the settings hold now.
        /// </summary>
        public byte ShipType { get { return Limit(ship, settings.EgoCount); } }
        public int Agility { get { return ShipType & 3; } }
        public int Resistance { get { return (ShipType >> 2) & 3; } }
        public int Speed { get { return (ShipType >> 4) & 3; } }

        public bool IsMouseOver { get; protected set; }
        public string LongDesc
        {
            get
            {
                string spent = "\nEgo spent: " + (Agility + Resistance + Speed) + " of " + settings.EgoCount + ".";
                return (overPart < 0 ? "The attributes of your ids." : partDescs[overPart]) + spent;
            }
        }

        public void SetSelected(byte ship)
        {
            this.ship = (byte)(ship & 63);
        }

        /// <summary>
        /// Takes levels off the largest parts until agility, resistance and speed together cost
        /// no more than egoCount; bits above the three parts are dropped.
        /// </summary>
        public static byte Limit(byte ship, int egoCount)
        {
            int[] parts = { ship & 3, (ship >> 2) & 3, (ship >> 4) & 3 };
            while (parts[0] + parts[1] + parts[2] > Math.Max(0, egoCount))
            {
                int largest = parts[2] >= parts[1] && parts[2] >= parts[0] ? 2 : parts[1] >= parts[0] ? 1 : 0;
                parts[largest]--;
            }
            return (byte)(parts[0] | parts[1] << 2 | parts[2] << 4);
        }

        public void Update(InputState input)
        {
            Point mouse = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            IsMouseOver = area.Contains(mouse);
            overPart = IsMouseOver ? Math.Min(2, (mouse.X - area.X) * 3 / area.Width) : -1;
            if (!IsMouseOver || !input.IsNewMouseClick(true))
                return;
            int level = 3 - Math.Min(3, (mouse.Y - area.Y) * 4 / area.Height);
            int shift = overPart * 2;
            byte chosen = (byte)((ShipType & ~(3 << shift)) | level << shift);
            if (Limit(chosen, settings.EgoCount) == chosen && chosen != ShipType)
            {
                ship = chosen;
                if (click != null)
                    click.Play();
            }
        }

        public void Draw(SpriteBatch spriteBatch, float alpha)
        {
            Color color = (FCOptions.DarkBG ? Color.White : Color.Black) * alpha;
            spriteBatch.Draw(background, area, Color.White * alpha);
            int[] levels = { Agility, Resistance, Speed };
            for (int part = 0; part < 3; part++)
            {
                Vector2 cell = new Vector2(area.X + (part + .5f) * area.Width / 3, area.Y + (3.5f - levels[part]) * area.Height / 4);
                spriteBatch.Draw(checkmark, cell, null, color * (part == overPart ? 1 : .7f), 0, new Vector2(checkmark.Width, checkmark.Height) / 2, 1, SpriteEffects.None, 0);
            }
        }
    }
}
