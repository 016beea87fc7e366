/*
 * Drives Flock and GameSettings directly, with no graphics device, in fixed 1/60 s steps. The
 * tests check captures by the AI majority, steering toward a target, and the wrapping of mouse
 * targets. They also check that neutral ships survive network sync, what removing a ship does, and
 * that team colours end up separated.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// At 1/60 s a step, 30 updates are 0.5 s and 150 more bring the total to 3 s.
        /// </summary>
        const float Frame = 1 / 60f;

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 16)]
        public void OutnumberedShipsPassToTheAiMajority(bool teamPlay, byte insignia)
        {
            // Five ships of team 1 fly in line with one of team 0 and one grey; the AI plays both
            // teams. In team play the sides are insignia 0 and 16.
            var settings = new GameSettings(false) { PlayerCount = 2, AILevel = 3, TeamPlay = teamPlay, Respawn = false };
            settings.SetPlayerControlled(0, false);
            settings.teamShips[0] = settings.teamShips[1] = 0;
            settings.teamInsignia[1] = insignia;
            var flock = new Flock(false, settings, 1);
            // Ships sit at x = 500, 504, …, 524; index 2 is grey (team -1), index 4 is team 0 and
            // the other five are team 1.
            for (int i = 0; i < 7; i++)
                flock.AddBoidFromInfo(new BoidInfo { Team = i == 2 ? -1 : i == 4 ? 0 : 1, Position = new Vector2(500 + 4 * i, 300), Velocity = Vector2.UnitY });

            // Influence must build for the resistance time (1 s for these ships) before a capture.
            for (int i = 0; i < 30; i++)
                flock.Update(Frame, null);
            // After 0.5 s, still under the 1 s resistance time, no capture has happened yet.
            Assert.Equal(5, flock.TeamCount(1, true));
            for (int i = 0; i < 150; i++)
                flock.Update(Frame, null);

            // By 3 s both the grey ship and the team 0 ship have passed to team 1.
            Assert.Equal(7, flock.TeamCount(1, true));
        }

        [Fact]
        public void SinglePlayersShipsFollowTheTargetWhileGreyOnesFly()
        {
            var settings = new GameSettings(false) { PlayerCount = 1 };
            var flock = new Flock(false, settings, 1);
            flock.AddBoidFromInfo(new BoidInfo { Team = 0, Position = new Vector2(100, 300), Velocity = -Vector2.UnitY });
            flock.AddBoidFromInfo(new BoidInfo { Team = -1, Position = new Vector2(900, 100), Velocity = Vector2.UnitX });
            settings.SetTarget(0, new Vector2(600, 300));

            // 600 steps are 10 s of flight.
            for (int i = 0; i < 600; i++)
                flock.Update(Frame, null);

            // The team 0 ship has reached within 100 units of the target, while the grey ship has
            // moved off its start without being steered.
            Assert.InRange(Vector2.Distance(flock.GetBoids()[0].Position, new Vector2(600, 300)), 0, 100);
            Assert.NotEqual(new Vector2(900, 100), flock.GetBoids()[1].Position);
        }

        [Fact]
        public void MouseTargetLiesUnderTheCursorAndWrapsOnlyWhenZoomed()
        {
            var settings = new GameSettings(false) { Zoom = 2, CameraPosition = new Vector2(1000, 100) };
            // The 3D camera is built from zoom and position before the target is set and before
            // the view and projection are read below.
            settings.Set3DCamera();
            settings.SetTarget(1, new Vector2(300, 200));

            // 1000 + 300 / 2 lies past the 1066-wide world and wraps to 84; the camera draws the
            // unwrapped point under the cursor.
            Assert.Equal(new Vector2(84, 200), settings.GetTarget(1));
            // Projecting the unwrapped world point, x = 1000 + 300 / 2 = 1150 and y = 100 + 200 /
            // 2 = 200, lands back on the cursor at (300, 200).
            Vector3 drawn = new Viewport(0, 0, 1066, 600).Project(new Vector3(1150, 200, 0), settings.projection, settings.view, Matrix.Identity);
            Assert.Equal(300f, drawn.X, 2);
            Assert.Equal(200f, drawn.Y, 2);

            settings.Zoom = 1;
            settings.CameraPosition = Vector2.Zero;
            // At zoom 1 with the camera at the origin, the target passes through unchanged, and a
            // negative x is not wrapped.
            Assert.Equal(new Vector2(-50, 10), settings.TransformTarget(new Vector2(-50, 10)));
        }

        [Fact]
        public void ANeutralShipSyncedAsNeutralKeepsItsInfluences()
        {
            var settings = new GameSettings(false) { PlayerCount = 2 };
            var flock = new Flock(false, settings, 1);
            flock.AddBoidFromInfo(new BoidInfo { Team = -1, Position = new Vector2(100, 100), Velocity = Vector2.UnitX });
            Boid grey = flock.GetBoids()[0];
            grey.Influences[1] = .5f;

            // SyncGameDataScreen.WriteBoidInfo sends a neutral ship's team as the byte 255.
            flock.SetBoidInfo(0, new BoidInfo { Team = 255, Position = grey.Position, Velocity = grey.Velocity }, null);

            // The byte 255 is read back as team -1, and the influence the ship had gathered is
            // kept.
            Assert.Equal((-1, .5f), (grey.Team, grey.Influences[1]));
        }

        [Fact]
        public void ARemovedShipKeepsItsTeamAndLosesItsRing()
        {
            var settings = new GameSettings(false) { PlayerCount = 2 };
            var flock = new Flock(false, settings, 1);
            flock.AddBoidFromInfo(new BoidInfo { Team = 1, Position = new Vector2(100, 100), Velocity = Vector2.UnitX });
            Boid ship = flock.GetBoids()[0];
            var ring = new TargetRingParticle(ship, false);

            flock.RemoveBoid(ship);

            Assert.Equal(1, ship.Team);
            Assert.True(ring.Dead);
        }

        [Fact]
        public void SeparateColorsKeepsThePlayersColourAndPartsTheOthers()
        {
            var settings = new GameSettings(false);
            // Teams 0, 3 and 5 share one colour, so the separation must move two of them while
            // leaving team 0's alone.
            settings.teamColors[0] = settings.teamColors[5] = settings.teamColors[3];
            Color mine = settings.teamColors[0];

            settings.SeparateColors();

            Assert.Equal(mine, settings.teamColors[0]);
            Vector3[] lab = settings.teamColors.Select(c => Util.XYZToLAB(Util.RGBToXYZ(c))).ToArray();
            for (int i = 0; i < lab.Length; i++)
                Assert.True(SyncGameDataScreen.GetMinDistSq(lab, i) >= 0.035f / 4);
            // The tertiary colour of team 3 is recomputed from its new team colour.
            Assert.Equal(Util.GetOneStepAway(settings.teamColors[3], true), settings.tertiaryColors[3]);
        }
    }
}
