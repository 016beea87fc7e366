/*
 * Exchanges player choices and the starting flock between a host and its clients before a match,
 * then hands both sides to a GameplayScreen through a slow LoadingScreen. Every message starts
 * with a 0 byte. Clients send their color, ship, insignia and name, and the host collects one
 * record per sender. The host then separates near-identical colors and sends each client its team
 * index, every team's insignia, name, ship and color, a random seed and every boid. Each client
 * rebuilds the settings and flock from that and answers with a 0, 200 ready signal; the host
 * starts the game once every remote client is ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Influence;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Influence;

namespace NetworkStateManagement.Screens
{
    internal class SyncGameDataScreen : GameScreen
    {
        private AbstractNetworkLayer session;
        /// <summary>
        /// Host only: false while player records are being collected, true once the setup messages
        /// have been sent.
        /// </summary>
        private bool waitingForReady = false;
        /// <summary>
        /// Host only: ready signals counted so far.
        /// </summary>
        private int readyCount = 0;
        /// <summary>
        /// Client only: 0 sends own info, 1 waits for the setup message, 2 sends ready and starts
        /// the game.
        /// </summary>
        private int step = 0;
        /// <summary>
        /// Client only: seconds left before step 1 falls back to step 0 and the info is sent again.
        /// </summary>
        private float timeOutDelay = 0f;
        private Random random = new Random();

        byte activeTeam;
        Color[] teamColors;
        byte[] teamShips;
        byte[] teamInsignia;
        string[] teamNames;

        /// <summary>
        /// teamOrder and teamInfo are parallel lists: entry i holds the sender ID and player record
        /// of team i, with the host at 0.
        /// </summary>
        List<byte> teamOrder = new List<byte>();
        List<PlayerInfo> teamInfo = new List<PlayerInfo>();
        Flock flock = null;
        GameSettings settings = null;
        public SyncGameDataScreen(AbstractNetworkLayer networkSession, GameSettings settings)
        {
            this.settings = settings;
            session = networkSession;
            // The host counts as a player, so it adds itself first and becomes team 0.
            if (session.IsHost)
            {
                teamOrder = new List<byte>();
                teamInfo = new List<PlayerInfo>();
                teamOrder.Add(session.MyID);
                PlayerInfo info = new PlayerInfo();
                info.color = FCOptions.PlayerColor;
                info.insignia = FCOptions.PlayerInsignia;
                info.ship = FCOptions.PlayerShip;
                // An empty name option falls back to the operating system user name.
                info.name = string.IsNullOrEmpty(FCOptions.Name) ? Environment.UserName : FCOptions.Name;
                teamInfo.Add(info);
            }

            waitingForReady = false;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (session.IsHost)
            {
                // NumAllClients is compared with teamInfo, which already holds the host's own
                // entry.
                if (teamInfo.Count < session.NumAllClients)
                {
                    AbstractDataBuffer buffer = session.GetData();
                    while (buffer != null)
                    {
                        if (buffer.ReadByte() == 0)
                        {
                            // A sender already listed is ignored, so a client that resends its
                            // info after a time-out is counted once.
                            if (!teamOrder.Contains(buffer.RemoteID))
                            {
                                teamOrder.Add(buffer.RemoteID);
                                teamInfo.Add(GetPlayerInfo(buffer));
                            }
                        }
                        buffer = session.GetData();
                    }
                }
                else if (!waitingForReady)
                {
                    teamColors = new Color[teamInfo.Count];
                    // teamShips always has eight slots, starting from the settings' ships, with
                    // the first teamInfo.Count overwritten by the players' choices; insignia and
                    // names cover players only.
                    teamShips = new byte[8];
                    for (int i = 0; i < 8; i++)
                    {
                        teamShips[i] = settings.teamShips[i];
                    }
                    teamInsignia = new byte[teamInfo.Count];
                    teamNames = new string[teamInfo.Count];
                    for (int i = 0; i < teamInfo.Count; i++)
                    {
                        teamColors[i] = teamInfo[i].color;
                        teamShips[i] = (byte)teamInfo[i].ship;
                        teamInsignia[i] = (byte)teamInfo[i].insignia;
                        teamNames[i] = teamInfo[i].name;
                    }
                    activeTeam = 0;
                    // Runs before PopulateSettings so the adjusted colors are the ones stored and
                    // sent; it also resizes teamColors to one entry per default color.
                    SeparateColors();
                    PopulateSettings();

                    // The seed is sent to the clients so each builds its Flock with the same
                    // value.
                    int seed = Util.random.Next();

                    flock = new Flock(true, settings, seed);
                    flock.AddGreyBoids(settings.NeutralCount);
                    //we're making random boids right off
                    flock.AddColoredBoids(settings.PlayerCount, null);

                    for (int i = 0; i < teamInfo.Count; i++)
                    {
                        // The host skips itself. Message layout, read back field by field in the
                        // client's step 1: 0, the receiving client's team index, the insignia
                        // count with each insignia and name, the color count with each ship and
                        // color, the seed, then boids until the end of the buffer.
                        if (teamOrder[i] != session.MyID)
                        {
                            var data = session.GetOutBuffer();
                            data.Write((byte)0);
                            data.Write((byte)i);

                            data.Write((byte)teamInsignia.Length);
                            for (int j = 0; j < teamInfo.Count; j++)
                            {
                                data.Write(teamInsignia[j]);
                                data.Write(teamNames[j]);
                            }

                            data.Write((byte)teamColors.Length);
                            for (int j = 0; j < teamColors.Length; j++)
                            {
                                data.Write(teamShips[j]);
                                data.Write(teamColors[j]);
                            }
                            data.Write(seed);
                            //lets send the boids
                            foreach (BoidInfo boid in flock.GetBoidInfo())
                                WriteBoidInfo(boid, data);
                            session.SendDataToClient(teamOrder[i], data, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
                        }
                    }

                    // Set once all setup messages are sent, so that branch runs once; later frames
                    // only count ready signals.
                    waitingForReady = true;
                }
                else
                {
                    AbstractDataBuffer buffer = session.GetData();
                    while (buffer != null)
                    {
                        if (buffer.ReadByte() == 0)
                        {
                            // A ready signal is the two bytes 0, 200; a player's info sent again
                            // goes on past them.
                            if (buffer.ReadByte() == 200 && buffer.AtEndOfStream)
                                readyCount++;
                        }
                        buffer = session.GetData();
                    }

                    // NumRemoteClients leaves out the host, which sends no ready signal to itself.
                    if (readyCount >= session.NumRemoteClients)
                    {
                        ExitScreen();
                        // The host loads the game with the same settings and flock it sent.
                        LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(session, settings, flock));
                    }
                }
            }
            else
            {
                switch (step)
                {
                    case 0:
                        var outBuffer = session.GetOutBuffer();
                        outBuffer.Write((byte)0);
                        outBuffer.Write(FCOptions.PlayerColor);
                        outBuffer.Write(FCOptions.PlayerShip);
                        outBuffer.Write(FCOptions.PlayerInsignia);
                        outBuffer.Write(string.IsNullOrEmpty(FCOptions.Name) ? Environment.UserName : FCOptions.Name);
                        session.SendDataToClient(session.HostID, outBuffer, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
                        step++;
                        // The 3-second time-out starts when the info is sent.
                        timeOutDelay = 3f;
                        break;
                    case 1:
                        timeOutDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (timeOutDelay < 0)
                            step--; //resend
                        var buffer = session.GetData();
                        while (buffer != null)
                        {
                            // Any exception while reading, including running out of data, drops
                            // that buffer and moves on to the next; step then stays at 1, so the
                            // time-out still resends the info.
                            try
                            {
                                if (buffer.ReadByte() == 0)
                                {
                                    // The index the host gave this client becomes its active team.
                                    activeTeam = buffer.ReadByte();

                                    int s = buffer.ReadByte();
                                    teamInsignia = new byte[s];
                                    teamNames = new string[s];
                                    for (int i = 0; i < s; i++)
                                    {
                                        teamInsignia[i] = buffer.ReadByte();
                                        teamNames[i] = buffer.ReadString();
                                    }

                                    s = buffer.ReadByte();
                                    //lets read in the team colors!
                                    teamShips = new byte[s];
                                    teamColors = new Color[s];
                                    for (int i = 0; i < s; i++)
                                    {
                                        teamShips[i] = buffer.ReadByte();
                                        teamColors[i] = buffer.ReadColor();
                                    }
                                    // Needs at least eight ships and colors, which the host's
                                    // counts supply.
                                    PopulateSettings();
                                    //build the flock
                                    flock = new Flock(true, settings, buffer.ReadInt());
                                    // Boids are read until the buffer ends, since the host writes
                                    // no count for them.
                                    while (!buffer.AtEndOfStream)
                                    {
                                        flock.AddBoidFromInfo(ReadBoidInfo(buffer));
                                    }

                                    // Ready, even when the time-out sent this step back this frame.
                                    step = 2;
                                }
                            }
                            catch (EndOfStreamException) { }
                            catch (Exception) { }
                            buffer = session.GetData();
                        }
                        break;
                    case 2://transition to the game screen
                        var outBuffer2 = session.GetOutBuffer();
                        outBuffer2.Write((byte)0);
                        // 200 after the leading 0 marks a ready signal; the host counts it only
                        // when nothing follows.
                        outBuffer2.Write((byte)200);
                        session.SendDataToClient(session.HostID, outBuffer2, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
                        ExitScreen();
                        LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(session, settings, flock));
                        break;
                }
            }
            // The network layer is updated every frame on host and client, after this frame's
            // messages are handled.
            session.Update();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Copies the team arrays into the shared settings. Colors and ships are copied for all
        /// eight slots, so both arrays need at least eight entries; insignia and names only for
        /// slots with a player, leaving the rest unchanged.
        /// </summary>
        private void PopulateSettings()
        {
            for (int ii = 0; ii < 8; ii++)
            {
                settings.teamColors[ii] = teamColors[ii];
                settings.teamShips[ii] = teamShips[ii];
                if (ii < teamInsignia.Length)
                {
                    settings.teamInsignia[ii] = teamInsignia[ii];
                    settings.teamNames[ii] = teamNames[ii];
                }
            }
            settings.ActiveTeam = activeTeam;
        }

        /// <summary>
        /// Every default-color slot gets a color, the players' choices first and default colors
        /// after, converted to L*a*b*. Slots are checked from the last one down, and any slot too
        /// close to another gets random hue colors until it is not. Higher indices are re-rolled
        /// first, so when a player's color clashes with a default fill it is the fill that changes.
        /// The result replaces teamColors.
        /// </summary>
        void SeparateColors()
        {
            Vector3[] teamLABColors = new Vector3[ColorPickerScreen.defaultColors.Length];

            for (int i = 0; i < ColorPickerScreen.defaultColors.Length; i++)
            {
                if (i < teamColors.Length)
                    teamLABColors[i] = XYZToLAB(RGBToXYZ(teamColors[i]));
                else
                    teamLABColors[i] = XYZToLAB(RGBToXYZ(ColorPickerScreen.defaultColors[i]));
            }

            float minDif = 0.035f;
            // 0.035 / 4 = 0.00875 is compared with squared distances, so only colors closer than
            // about 0.094 in L*a*b* are re-rolled.
            minDif /= 4;
            for (int i = teamLABColors.Length - 1; i >= 0; i--)
            {
                while (GetMinDistSq(teamLABColors, i) < minDif)
                {
                    teamLABColors[i] = XYZToLAB(RGBToXYZ(ColorPickerScreen.GetColorFromHue((byte)random.Next(256))));
                }
            }

            //from L*a*b* to rgb
            teamColors = new Color[teamLABColors.Length];
            for (int i = 0; i < teamLABColors.Length; i++)
            {
                teamColors[i] = new Color(XYZToRGB(LABToXYZ(teamLABColors[i])));
            }
        }

        /// <summary>
        /// Returns the smallest squared distance from colors[target] to any other entry, or -1 when
        /// there is no other entry.
        /// </summary>
        public static float GetMinDistSq(Vector3[] colors, int target)
        {
            float minDist = -1;
            for (int i = 0; i < colors.Length; i++)
            {
                if (i != target)
                {
                    float dist = (colors[target] - colors[i]).LengthSquared();
                    if (minDist < 0 || dist < minDist)
                        minDist = dist;
                }
            }
            return minDist;
        }

        /// <summary>
        /// Reads a boid in the field order WriteBoidInfo writes it: position, velocity, team byte.
        /// </summary>
        public static BoidInfo ReadBoidInfo(AbstractDataBuffer reader)
        {
            BoidInfo res = new BoidInfo();
            res.Position = reader.ReadVector2();
            res.Velocity = reader.ReadVector2();
            res.Team = reader.ReadByte();
            return res;
        }

        public static void WriteBoidInfo(BoidInfo info, AbstractDataBuffer writer)
        {
            writer.Write(info.Position);
            writer.Write(info.Velocity);
            writer.Write((byte)info.Team);
        }

        /// <summary>
        /// Reads a client's record in the order the client sends it: color, ship, insignia, name;
        /// Update has already consumed the leading 0.
        /// </summary>
        private PlayerInfo GetPlayerInfo(AbstractDataBuffer buffer)
        {
            PlayerInfo info = new PlayerInfo();
            info.color = buffer.ReadColor();
            info.ship = buffer.ReadByte();
            info.insignia = buffer.ReadByte();
            info.name = buffer.ReadString();
            return info;
        }

        /// <summary>
        /// Draws a centered status message on black while the exchange runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            string text = "Synchronizing Game Data";
            Vector2 position;
            position = new Vector2(this.ScreenManager.GraphicsDevice.Viewport.Width, this.ScreenManager.GraphicsDevice.Viewport.Height) / 2f -
                this.ScreenManager.Font.MeasureString(text) / 2f;
            ScreenManager.SpriteBatch.Begin();
            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, text, position, Color.White);
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Converts through the Vector3 overload below.
        /// </summary>
        public static Vector3 RGBToXYZ(Color color)
        {
            return RGBToXYZ(color.ToVector3());
        }

        /// <summary>
        /// Expects components on a 0 to 255 scale: they are divided by 255, linearized, scaled to 0
        /// to 100 and multiplied by the standard sRGB-to-XYZ matrix for the D65 white point.
        /// </summary>
        private static Vector3 RGBToXYZ(Vector3 color)
        {
            Vector3 tc = (color) / 255f;
            //Gamma correction

            tc.X = RXCon(tc.X);
            tc.Y = RXCon(tc.Y);
            tc.Z = RXCon(tc.Z);

            tc *= 100;

            return new Vector3(tc.X * .4124f + tc.Y * .3576f + tc.Z * .1805f
                , tc.X * .2126f + tc.Y * .7152f + tc.Z * .0722f
                , tc.X * .0193f + tc.Y * .1192f + tc.Z * .9505f);
        }

        /// <summary>
        /// Undoes the sRGB transfer curve: values above 0.04045 use the power-2.4 segment and
        /// smaller ones the linear one; for example, 0.5 becomes about 0.214.
        /// </summary>
        private static float RXCon(float R)
        {
            if (R > .04045f)
                return (float)Math.Pow((R + .055f) / 1.055f, 2.4f);
            else
                return R / 12.92f;
        }

        /// <summary>
        /// Divides by the D65 reference white, applies the cube-root curve with its linear segment
        /// near zero, and returns L*, a*, b* as X, Y, Z; white at the reference point gives L =
        /// 100, a = b = 0.
        /// </summary>
        public static Vector3 XYZToLAB(Vector3 xyz)
        {
            float X = xyz.X / 95.047f;
            float Y = xyz.Y / 100.000f;
            float Z = xyz.Z / 108.883f;

            if (X > .008856f)
                X = (float)Math.Pow(X, 1.0 / 3);
            else
                X = 7.787f * X + 16f / 116;
            if (Y > .008856f)
                Y = (float)Math.Pow(Y, 1.0 / 3);
            else
                Y = 7.787f * Y + 16f / 116;
            if (Z > .008856f)
                Z = (float)Math.Pow(Z, 1.0 / 3);
            else
                Z = 7.787f * Z + 16f / 116;

            float L = 116 * Y - 16;
            float a = 500 * (X - Y);
            float b = 200 * (Y - Z);

            return new Vector3(L, a, b);
        }

        /// <summary>
        /// Inverse of XYZToLAB: recovers the curve values from L*, a*, b*, undoes the cube root or
        /// its linear segment, and scales back by the reference white.
        /// </summary>
        public static Vector3 LABToXYZ(Vector3 lab)
        {

            float Y = (lab.X + 16) / 116;
            float X = lab.Y / 500 + Y;
            float Z = Y - lab.Z / 200;

            if (Math.Pow(Y, 3) > .008856f)
                Y = (float)Math.Pow(Y, 3);
            else
                Y = (Y - 16f / 116) / 7.787f;
            if (Math.Pow(X, 3) > .008856f)
                X = (float)Math.Pow(X, 3);
            else
                X = (X - 16f / 116) / 7.787f;
            if (Math.Pow(Z, 3) > .008856f)
                Z = (float)Math.Pow(Z, 3);
            else
                Z = (Z - 16f / 116) / 7.787f;

            float x = 95.047f * X;
            float y = 100.000f * Y;
            float z = 108.883f * Z;

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Applies the inverse sRGB matrix and transfer curve and scales to 0 to 255; nothing is
        /// clamped, so a point outside the RGB gamut can give components below 0 or above 255.
        /// </summary>
        public static Vector3 XYZToRGB(Vector3 xyz)
        {
            Vector3 txyz = xyz / 100;

            float r = txyz.X * 3.2406f + txyz.Y * -1.5372f + txyz.Z * -.4986f;
            float g = txyz.X * -.9689f + txyz.Y * 1.8758f + txyz.Z * .0415f;
            float b = txyz.X * .0557f + txyz.Y * -.2040f + txyz.Z * 1.0570f;

            if (r > .0031308f)
                r = 1.055f * (float)Math.Pow(r, 1 / 2.4) - .055f;
            else
                r = 12.92f * r;

            if (g > .0031308f)
                g = 1.055f * (float)Math.Pow(g, 1 / 2.4) - .055f;
            else
                g = 12.92f * g;

            if (b > .0031308f)
                b = 1.055f * (float)Math.Pow(b, 1 / 2.4) - .055f;
            else
                b = 12.92f * b;

            float R = r * 255;
            float G = g * 255;
            float B = b * 255;

            return new Vector3(R, G, B);
        }

        /// <summary>
        /// Returns the hue in degrees from 0 up to 360, or 0 for greys, where the largest and
        /// smallest channels are equal. When red is largest, the modulo wraps the result: yellow
        /// (255, 255, 0) gives 60 × 255 / 255 + 360 = 420, and 420 % 360 = 60.
        /// </summary>
        public static float GetHue(Color color)
        {
            int M = Math.Max(color.R, Math.Max(color.G, color.B));
            int m = Math.Min(color.R, Math.Min(color.G, color.B));

            if (M == m)
                return 0;

            if (M == color.R)
                return ((60f * (color.G - color.B) / (M - m)) + 360f) % 360f;
            else if (M == color.G)
                return 60f * (color.B - color.R) / (M - m) + 120f;
            else
                return 60f * (color.R - color.G) / (M - m) + 240f;
        }



    }
}
