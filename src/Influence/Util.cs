/*
 * Static helpers for random numbers, debug drawing and colour work. getNormalRandom draws Gaussian
 * samples from the shared Random, two per round, handing the spare out on the next call. The
 * colour methods convert between Color, hue, CIE XYZ and CIE Lab; GetOneStepAway chains them to
 * find the nearest hue, in either direction, that differs visibly from the input colour.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    static class Util
    {
        /// <summary>
        /// Shared generator; getNormalRandom locks on it, so calls from several threads don't
        /// overlap.
        /// </summary>
        public static readonly Random random = new Random();

        /// <summary>
        /// True when _cache holds an unused standard-normal sample from the previous
        /// getNormalRandom round.
        /// </summary>
        static bool _cached = false;
        static double _cache;
        /// <summary>
        /// Marsaglia polar method: each round yields two independent standard normals, one returned
        /// now and one cached. The cached value is scaled by the mean and stdDev of the call that
        /// consumes it.
        /// </summary>
        public static float getNormalRandom(float mean, float stdDev)
        {
            lock (random)
            {
                if (_cached)
                {
                    _cached = false;
                    return (float)_cache * stdDev + mean;
                }
                double u1, u2, w;
                // Rejection sampling: keep only points strictly inside the unit circle.
                do
                {
                    u1 = 2 * random.NextDouble() - 1;
                    u2 = 2 * random.NextDouble() - 1;
                    w = u1 * u1 + u2 * u2;
                } while (w >= 1);

                var half = Math.Sqrt(-2 * Math.Log(w) / w);
                _cache = u1 * half;
                _cached = true;
                return mean + stdDev * (float)(u2 * half);

            }
        }

        // Useful for debugging purposes.
        public static void DrawRect(SpriteBatch spriteBatch, Texture2D dot, Rectangle rect, int thickness, Color color)
        {
            // Top and bottom strips span the full width; the side strips start below the top strip
            // and are 2*thickness shorter, so no pixel is drawn twice.
            spriteBatch.Draw(dot, new Rectangle(rect.Left, rect.Top, rect.Width, thickness), color);
            spriteBatch.Draw(dot, new Rectangle(rect.Left, rect.Top + thickness, thickness, rect.Height - 2 * thickness), color);
            spriteBatch.Draw(dot, new Rectangle(rect.Left, rect.Bottom - thickness, rect.Width, thickness), color);
            spriteBatch.Draw(dot, new Rectangle(rect.Right - thickness, rect.Top + thickness, thickness, rect.Height - 2 * thickness), color);
        }

        public static Color GetOneStepAway(Color input, bool increase)
        {
            // Hue in degrees is rescaled to the 0–255 byte scale that GetColorFromHue takes.
            int inHue = (int)((GetHue(input) / 360) * 255);
            int sign = increase ? 1 : -1;

            Vector3 lab = XYZToLAB(RGBToXYZ(input));

            int i = 0;
            Vector3 outLab;
            // Steps the hue one unit at a time. The byte cast wraps 255 to 0, so the search
            // circles the hue wheel, until the Lab distance squared to the input reaches the
            // threshold.
            do
            {
                i++;
                outLab = XYZToLAB(RGBToXYZ(GetColorFromHue((byte)(inHue + sign * i))));
            } while ((lab - outLab).LengthSquared() < 0.021195473f);

            return GetColorFromHue((byte)(inHue + sign * i));
        }

        public static float GetMinDistSq(Vector3[] colors, Vector3 target, bool allowZero)
        {
            // -1 marks "no candidate yet"; it is also returned when the array is empty or every
            // distance is zero and allowZero is false.
            float minChSq = -1;
            for (int i = 0; i < colors.Length; i++)
            {
                float distSq = (target - colors[i]).LengthSquared();

                // With allowZero false, exact matches are skipped, for example the target itself
                // when it is in the array.
                if (distSq > 0 || allowZero)
                {
                    if (minChSq < 0 || distSq < minChSq)
                    {
                        minChSq = distSq;
                    }
                }
            }
            return minChSq;
        }

        // https://en.wikipedia.org/wiki/HSL_and_HSV

        public static Color GetColorFromHue(byte hue)
        {
            float saturation = 1.0f;
            float value = 1.0f;

            float hueP, m;
            int x;
            float r, g, b;

            // Byte to degrees, then to one of six 60° sectors. Hue 64 gives 90.35°, so hueP is
            // 1.506, sector 1 and fraction 0.506.
            hueP = (hue * 360.0f / 255.0f) / 60;
            x = (int)hueP;
            hueP -= x;

            m = value * (1 - saturation);
            // With full saturation and value, m is 0. In the hue-64 example falling is 0.494, so
            // case 1 gives (0.494, 1, 0).
            float falling = value * (1 - saturation * (hueP));
            float rising = value * (1 - saturation * (1 - hueP));

            // Hue 255 lands on sector 6 with fraction 0, which is sector 0: red again.
            switch (x % 6)
            {
                case 0: r = value; g = rising; b = m; break;
                case 1: r = falling; g = value; b = m; break;
                case 2: r = m; g = value; b = rising; break;
                case 3: r = m; g = falling; b = value; break;
                case 4: r = rising; g = m; b = value; break;
                default: r = value; g = m; b = falling; break;
            }

            return new Color(new Vector3(r, g, b));
        }

        public static Vector3 RGBToXYZ(Color color)
        {
            return RGBToXYZ(color.ToVector3());
        }

        private static Vector3 RGBToXYZ(Vector3 color)
        {
            // Not 100% sure about this. See here
            // http://www.easyrgb.com/index.php?X=MATH&H=02#text2
            Vector3 t = color / 255;

            // sRGB linearisation: the power curve above the threshold, the linear segment below
            // it.
            t.X = RXCon(t.X);
            t.Y = RXCon(t.Y);
            t.Z = RXCon(t.Z);

            // Scaled so that Y runs 0–100, the range XYZToLAB divides by.
            t = t * 100;

            return new Vector3(
                t.X * .4124f + t.Y * .3576f + t.Z * .1805f,
                t.X * .2126f + t.Y * .7152f + t.Z * .0722f,
                t.X * .0193f + t.Y * .1192f + t.Z * .9505f);
        }

        private static float RXCon(float R)
        {
            if (R > .04045f) return (float)Math.Pow((R + 0.055f) / 1.055f, 2.4f);
            return R / 12.92f;
        }

        // http://www.easyrgb.com/index.php?X=MATH&H=07#text7

        public static Vector3 XYZToLAB(Vector3 xyz)
        {
            // Divides by the reference white so that white maps to (1, 1, 1) before the Lab
            // transfer.
            float x = xyz.X / 95.047f;
            float y = xyz.Y / 100.0f;
            float z = xyz.Z / 108.883f;

            // Cube root above the threshold, a linear segment near zero so small values stay
            // finite and continuous.
            if (x > 0.008856f) x = (float)Math.Pow(x, 1.0 / 3);
            else x = (7.787f * x) + 16f / 116;
            if (y > 0.008856f) y = (float)Math.Pow(y, 1.0 / 3);
            else y = (7.787f * y) + 16f / 116;
            if (z > 0.008856f) z = (float)Math.Pow(z, 1.0 / 3);
            else z = (7.787f * z) + 16f / 116;

            float L = (116f * y) - 16f;
            float a = 500f * (x - y);
            float b = 200f * (y - z);

            return new Vector3(L, a, b);
        }

        public static Vector3 LABToXYZ(Vector3 lab)
        {
            // Inverts XYZToLAB: recovers the pre-transfer x, y and z from L, a and b, then undoes
            // the cube root or the linear segment.
            float y = (lab.X + 16f) / 116f;
            float x = (lab.Y / 500f) + y;
            float z = y - (lab.Z / 200f);

            if (Math.Pow(y, 3) > 0.008856f) y = (float)Math.Pow(y, 3);
            else y = (y - 16f / 116) / 7.787f;
            if (Math.Pow(x, 3) > 0.008856f) x = (float)Math.Pow(x, 3);
            else x = (x - 16f / 116) / 7.787f;
            if (Math.Pow(z, 3) > 0.008856f) z = (float)Math.Pow(z, 3);
            else z = (z - 16f / 116) / 7.787f;

            float X = 95.047f * x;
            float Y = 100f * y;
            float Z = 108.883f * z;

            return new Vector3(X, Y, Z);
        }

        // http://www.easyrgb.com/index.php?X=MATH&H=01#text1

        public static Vector3 XYZToRGB(Vector3 xyz)
        {
            float x = xyz.X / 100;
            float y = xyz.Y / 100;
            float z = xyz.Z / 100;

            // Inverse of the RGBToXYZ matrix, giving linear RGB.
            float r = x * 3.2406f + y * -1.5372f + z * -0.4986f;
            float g = x * -0.9689f + y * 1.8758f + z * 0.0415f;
            float b = x * 0.0557f + y * -0.2040f + z * 1.0570f;

            // sRGB gamma encoding. Results are not clamped, so out-of-gamut input yields values
            // below 0 or above 255.
            if (r > 0.0031308f) r = 1.055f * (float)Math.Pow(r, 1.0 / 2.4) - 0.055f;
            else r = 12.92f * r;
            if (g > 0.0031308f) g = 1.055f * (float)Math.Pow(g, 1.0 / 2.4) - 0.055f;
            else g = 12.92f * g;
            if (b > 0.0031308f) b = 1.055f * (float)Math.Pow(b, 1.0 / 2.4) - 0.055f;
            else b = 12.92f * b;

            r *= 255;
            g *= 255;
            b *= 255;

            return new Vector3(r, g, b);
        }

        public static float GetHue(Color color)
        {
            // http://stackoverflow.com/a/6247615
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            // Grey, including black and white, has no hue and gets 0.
            if(max == min)
            {
                return 0;
            }

            if(max == color.R)
            {
                // The red sector can go negative; adding 360 and taking the remainder maps it to
                // 0–360. R=255, G=0, B=128 gives -30.1 + 360 = 329.9.
                return (60f*(color.G - color.B)/(max - min) + 360f)%360f;
            }

            if(max == color.G)
            {
                // The green-max branch yields 60–180 degrees and the blue-max branch yields
                // 180–300.
                return 60f*(color.B - color.R)/(max - min) + 120f;
            }

            return 60f*(color.R-color.G)/(max-min) + 240f;
        }
    }
}
