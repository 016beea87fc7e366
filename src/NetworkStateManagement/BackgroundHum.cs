/*
 * Plays a sparse ambient melody. Each time a countdown expires, an octave is picked by a weighted
 * random walk from the previous one, a note is picked uniformly from five, and the tone is played
 * unless audio is muted. The next note is then scheduled 2.5 to 3.5 seconds later. The tones are
 * loaded into a 6-by-5 grid in LoadContent, which must run before Update reaches its first note.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Screens;
using NetworkStateManagement.Lidgren;

namespace NetworkStateManagement
{
    class BackgroundHum : DrawableGameComponent
    {
        /// <summary>
        /// Indexed [octave 0–5, note 0–4]; asset suffixes run 1–5 and are stored at j-1.
        /// </summary>
        SoundEffect[,] notes;
        int lastOctave, lastNote;
        /// <summary>
        /// Seconds left until the next note; it starts at zero, so a note plays as soon as any time
        /// has elapsed.
        /// </summary>
        double noteTime;

        public BackgroundHum(Game game) : base(game) { }
        protected override void LoadContent()
        {
            var content = Game.Content;
            notes = new SoundEffect[6, 5];
            for(int i = 0; i < 6; i++)
                for (int j = 1; j < 6; j++)
                {
                    notes[i, j - 1] = content.Load<SoundEffect>("Tones/bg/bg" + i + "_" + j);
                }
            base.LoadContent();
        }
        public override void Update(GameTime gameTime)
        {
            noteTime -= gameTime.ElapsedGameTime.TotalSeconds;
            
            if (noteTime < 0)
            {
                // lastOctave starts at 0, so the first octave comes from the case-0 weights.
                int octave = GetNextOctave(global::Influence.Util.random.NextDouble());
                int note = global::Influence.Util.random.Next(5);
                if (!NetworkStateManagement.Screens.FCOptions.MuteAudio)
                    notes[octave, note].Play(.7f * NetworkStateManagement.Screens.FCOptions.MusicVolume/10, 0, 0);
                lastNote = note;
                lastOctave = octave;
                // Adding to noteTime rather than assigning carries any overshoot into the next
                // interval of 2.5 to 3.5 seconds.
                noteTime += 2.5 + 1 * global::Influence.Util.random.NextDouble();
            }
        }

        /// <summary>
        /// The thresholds are cumulative over p in [0,1): from octave 2, p = 0.7 falls past .65 but
        /// under .95 and gives 3. No case moves more than two octaves, and every result stays
        /// within 0–5.
        /// </summary>
        private int GetNextOctave(double p)
        {
            switch (lastOctave)
            {
                case 0:
                    if (p < .2)
                        return 0;
                    else if (p < .9)
                        return 1;
                    else
                        return 2;
                case 1:
                    if (p < .05)
                        return 0;
                    else if (p < .5)
                        return 1;
                    else if (p < .9)
                        return 2;
                    else
                        return 3;
                case 2:
                    if (p < .2)
                        return 1;
                    else if (p < .65)
                        return 2;
                    else if (p < .95)
                        return 3;
                    else
                        return 4;
                case 3:
                    if (p < .1)
                        return 1;
                    else if (p < .25)
                        return 2;
                    else if (p < .75)
                        return 3;
                    else if (p < .9)
                        return 4;
                    else
                        return 5;
                case 4:
                    if (p < .05)
                        return 2;
                    else if (p < .4)
                        return 3;
                    else if (p < .8)
                        return 4;
                    else
                        return 5;
                case 5:
                    if (p < .1)
                        return 3;
                    else if (p < .6)
                        return 4;
                    else
                        return 5;
                default:
                    return 3;
            }
        }
    }
}
