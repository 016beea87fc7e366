using Microsoft.Xna.Framework;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    public class OfflineTests
    {
        [Fact]
        public void ShipPartsStayWithinTheEgoBudgetReadLive()
        {
            // Agility 3, resistance 2, speed 1 cut to 3 ego: the largest part loses a level first.
            Assert.Equal(0x15, IdTypeSelector.Limit(0x1B, 3));
            Assert.Equal(63, IdTypeSelector.Limit(63, 9));
            Assert.Equal(0, IdTypeSelector.Limit(64, 9));

            var settings = new GameSettings(false) { EgoCount = 9 };
            var selector = new IdTypeSelector(new Rectangle(0, 0, 90, 200), null, null, null, settings);
            selector.SetSelected(63);
            settings.EgoCount = 4;
            Assert.Equal(4, selector.Agility + selector.Resistance + selector.Speed);
            settings.EgoCount = 9;
            Assert.Equal(63, selector.ShipType);
        }
    }
}
