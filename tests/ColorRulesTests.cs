/*
 * Checks the colour helpers in Util. It matches the byte hue wheel against GetHue in degrees, then
 * tests the one-step hue shift in both directions and how far it moves in Lab space, and finally
 * the nearest-colour search over colours held as Vector3.
 */
using Influence;
using Microsoft.Xna.Framework;
using Xunit;

namespace Influence.Tests
{
    public class ColorRulesTests
    {
        [Fact]
        public void HueWheelRoundTripsThroughGetHue()
        {
            // Red, green and blue sit at a third of the byte wheel each.
            Assert.Equal(new Color(255, 0, 0), Util.GetColorFromHue(0));
            // 85 is a third of 255, so the colour should read as 120 degrees, within one degree.
            Assert.Equal(120f, Util.GetHue(Util.GetColorFromHue(85)), 1);
            Assert.Equal(240f, Util.GetHue(Util.GetColorFromHue(170)), 1);
            // A grey has no hue, and GetHue gives 0 for it.
            Assert.Equal(0f, Util.GetHue(Color.Gray));
        }

        [Fact]
        public void OneStepAwayMovesEachWayAndIsFarEnoughInLab()
        {
            Color red = Util.GetColorFromHue(0);
            Color up = Util.GetOneStepAway(red, true);
            Color down = Util.GetOneStepAway(red, false);
            Assert.InRange(Util.GetHue(up), 1f, 180f);
            Assert.InRange(Util.GetHue(down), 180f, 359f);
            Vector3 lab = Util.XYZToLAB(Util.RGBToXYZ(red));
            // The squared Lab distance from red to its upward neighbour must be at least the
            // threshold this test fixes.
            Assert.True((lab - Util.XYZToLAB(Util.RGBToXYZ(up))).LengthSquared() >= 0.021195473f);
        }

        [Fact]
        public void MinDistanceSkipsExactMatchesUnlessAllowed()
        {
            Vector3[] colors = { Vector3.Zero, new Vector3(1, 0, 0), new Vector3(0, 2, 0) };
            // The zero entry equals the target and is skipped. That leaves (1,0,0) nearest at
            // squared distance 1, while (0,2,0) would give 4.
            Assert.Equal(1f, Util.GetMinDistSq(colors, Vector3.Zero, false));
            Assert.Equal(0f, Util.GetMinDistSq(colors, Vector3.Zero, true));
            // With no colours to compare, the result is -1.
            Assert.Equal(-1f, Util.GetMinDistSq(new Vector3[0], Vector3.Zero, true));
        }
    }
}
