/*
 * Builds and replays a looping 32-step team song. ReportCapture schedules a team's note into a
 * full-step or half-step slot. Update advances a 0.25 s step clock, plays the scheduled notes at a
 * volume scaled by team size, and appends each one to songRecord. UpdatePlayback later walks a
 * saved record in order on the same clock. LoadContent must run first, because every method that
 * plays a note reads the static Notes table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using NetworkStateManagement.Screens;
using Influence;

namespace NetworkStateManagement.Influence
{
    public struct NoteRecord
    {
        public int step, timbre, note;
        public bool isHalfStep;
        public float volume, pan;

        public NoteRecord(int step, int timbre, int note, bool isHalfStep, float volume, float pan)
        {
            this.step = step;
            this.timbre = timbre;
            this.note = note;
            this.isHalfStep = isHalfStep;
            this.volume = volume;
            this.pan = pan;
        }
    }

    class GameMusic
    {
        /// <summary>
        /// Ascending upper bounds, in degrees, of 16 hue zones; FindHueZone returns the first zone
        /// whose bound exceeds the hue.
        /// </summary>
        static float[] hueBorders = { 6f, 23f, 40f, 56f, 88f, 119f, 143f, 165f, 186f, 203f, 220f, 237f, 268f, 299f, 322f, 344f };
        /// <summary>
        /// A permutation of 1–16 that maps each hue zone to a 1-based timbre. Subtracting one gives
        /// a row of Notes, and every zone gets its own timbre.
        /// </summary>
        static int[] timbreOrder = new int[16] { 16, 2, 14, 1, 5, 9, 4, 6, 3, 8, 15, 7, 12, 10, 13, 11 };
        /// <summary>
        /// Volume factor per 0-based timbre row, not per hue zone; it is multiplied into every
        /// played and recorded note volume.
        /// </summary>
        static float[] volumeAdjustments = new float[16] { 0.99f, 0.9f, 0.9f, 0.9f, 0.9f, 0.9f, 0.9f, 0.85f, 0.9f, 0.9f, 0.9f, 0.5f, 0.9f, 0.9f, 0.95f, 0.99f };

        /// <summary>
        /// Four measures of this many steps make the 32-step loop; the same value limits how many
        /// captures per step go to full steps in ReportCapture.
        /// </summary>
        const int notesPerMeasure = 8;
        /// <summary>
        /// Seconds per step, so the 32-step loop lasts 8 s and each half step falls 0.125 s into
        /// its step.
        /// </summary>
        public const float TimePerStep = 0.25f;

        static SoundEffect[,] Notes;

        /// <summary>
        /// Per-team arrays, rebuilt by ResetSong: the current and largest reported size (used for
        /// volume), the last note played (used for the melody), and the captures counted in the
        /// current step.
        /// </summary>
        private int[] maxSize, size, lastPlayed, recentCaps;

        /// <summary>
        /// Half-step notes are kept as instances, unlike full-step ones, so Update can fade and
        /// stop them later.
        /// </summary>
        SoundEffectInstance[] SixteenthNotes;

        /// <summary>
        /// Both accessors copy, so callers never share the internal list. Set it only after
        /// construction or ResetSong, because ResetSong clears the list.
        /// </summary>
        public NoteRecord[] SongRecord
        {
            get { return songRecord.ToArray(); }
            set { songRecord = new List<NoteRecord>(value); }
        }
        List<NoteRecord> songRecord;
        
        List<SoundEffectInstance> playbackSixteenthNotes = new List<SoundEffectInstance>();
        int playbackIndex = 0;
        public float PlaybackTime
        {
            get;
            protected set;
        }
        public bool PlayedHalfStep
        {
            get;
            protected set;
        }
        /// <summary>
        /// Step index 0–31, shared by Update, UpdatePlayback and ReportCapture; it wraps to 0 after
        /// 31.
        /// </summary>
        public int CurrentStep
        {
            get;
            protected set;
        }
        public float ElapsedTime
        {
            get;
            protected set;
        }

        int[] teamTimbres;

        /// <summary>
        /// -1 marks an empty slot; any other value is a note column 0–10. Slots are not cleared
        /// after playing, so a note repeats every loop until ReportCapture overwrites it or
        /// ResetSong runs.
        /// </summary>
        int[,] currentSong;//position, team
        int[,] halfSteps;//position, team
        Boid[,] singers;//position, team
        Boid[,] halfSingers;//position, team

        public GameMusic(GameSettings settings)
        {
            songRecord = new List<NoteRecord>();
            // Gives each team colour a timbre. The hue goes straight to FindHueZone, whereas
            // GetVoiceFromHue first rescales a 0–255 hue to degrees.
            teamTimbres = new int[settings.teamColors.Length];
            for (int i = 0; i < teamTimbres.Length; i++)
                teamTimbres[i] = timbreOrder[FindHueZone(SyncGameDataScreen.GetHue(settings.teamColors[i]))] - 1;

            currentSong = new int[notesPerMeasure*4, 8];
            halfSteps = new int[notesPerMeasure*4, 8];
            singers = new Boid[notesPerMeasure*4, 8];
            halfSingers = new Boid[notesPerMeasure*4, 8];

            ResetSong();
        }

        public static void LoadContent(Game game)
        {
            ContentManager content = game.Content;
            Notes = new SoundEffect[16, 11];
            for (int timbre = 1; timbre <= 16; timbre++)
            {
                for (int note = 1; note <= 11; note++)
                {
                    Notes[timbre - 1, note - 1] = content.Load<SoundEffect>("Tones/boids/" + timbre + "_" + note);
                }
            }
        }

        /// <summary>
        /// Hues at or above 344 find no bound and wrap to zone 0, together with the lowest hues.
        /// For example, hue 30 passes 6 and 23 and stops at 40, which is zone 2.
        /// </summary>
        static int FindHueZone(float hue)
        {
            for (int i = 0; i < hueBorders.Length; i++)
                if (hueBorders[i] > hue)
                    return i;
            return 0;
        }

        public static int GetVoiceFromHue(int hue)
        {
            // Rescales 0–255 to degrees: hue 128 becomes about 180.7, which is zone 8, timbreOrder
            // 3, voice row 2.
            float p = hue * 360f / 255f;
            return timbreOrder[FindHueZone(p)] - 1;
        }

        public static void PlayHueSound(int hue)
        {
            int teamTimbre = GetVoiceFromHue(hue);
            if (!FCOptions.MuteAudio)
                Notes[teamTimbre, Util.random.Next(Notes.GetLength(1))].Play(volumeAdjustments[teamTimbre] * FCOptions.MusicVolume / 10f, 0f, 0f);
        }

        /// <summary>
        /// CurrentStep, ElapsedTime and PlayedHalfStep keep their values here. Call ReportTeamSize
        /// for a team before its notes play, because note volume divides by maxSize, which starts
        /// at zero.
        /// </summary>
        public void ResetSong()
        {
            for (int i = 0; i < currentSong.GetLength(0); i++)
                for (int j = 0; j < currentSong.GetLength(1); j++)
                {
                    currentSong[i, j] = -1;
                    halfSteps[i, j] = -1;
                    singers[i, j] = null;
                    halfSingers[i, j] = null;
                }
            maxSize = new int[teamTimbres.Length];
            size = new int[teamTimbres.Length];
            lastPlayed = new int[teamTimbres.Length];
            recentCaps = new int[teamTimbres.Length];
            SixteenthNotes = new SoundEffectInstance[teamTimbres.Length];
            for (int i = 0; i < lastPlayed.Length; i++)
                lastPlayed[i] = -1;

            songRecord.Clear();
            playbackIndex = 0;
            PlaybackTime = 0;
        }

        public void UpdatePlayback(float deltaInSec)
        {
            // Returning while muted also stops the clock, so replay pauses rather than skipping
            // notes.
            if (playbackIndex >= songRecord.Count || FCOptions.MuteAudio)
                return;

            PlaybackTime += deltaInSec;
            // At the very start, jump to one step before the first record's step, so replay does
            // not begin with silent steps. For example, a first step of 10 sets CurrentStep to 9,
            // and the note sounds at the next step boundary.
            if (playbackIndex == 0 && CurrentStep == 0 && songRecord[playbackIndex].step > 1)
                CurrentStep = songRecord[playbackIndex].step - 1;
            ElapsedTime += deltaInSec;
            if (!PlayedHalfStep && ElapsedTime > TimePerStep / 2)
            {
                // Records are consumed strictly in order; the loop stops at the first record that
                // is not a half-step note of the current step.
                while (songRecord[playbackIndex].step == CurrentStep && songRecord[playbackIndex].isHalfStep)
                {
                    NoteRecord nr = songRecord[playbackIndex];
                    SoundEffectInstance si = Notes[nr.timbre, nr.note].CreateInstance();
                    si.Volume = nr.volume * FCOptions.MusicVolume / 10f;
                    si.Pan = nr.pan;
                    si.Play();
                    playbackSixteenthNotes.Add(si);
                    playbackIndex++;
                    if (playbackIndex >= songRecord.Count)
                        return;
                }
                PlayedHalfStep = true;
            }

            if (ElapsedTime > TimePerStep)
            {
                ElapsedTime -= TimePerStep;
                PlayedHalfStep = false;
                CurrentStep = (CurrentStep + 1) % currentSong.GetLength(0);
                while (songRecord[playbackIndex].step == CurrentStep && !songRecord[playbackIndex].isHalfStep)
                {
                    NoteRecord nr = songRecord[playbackIndex];
                    Notes[nr.timbre, nr.note].Play(nr.volume * FCOptions.MusicVolume / 10f, 0f, nr.pan);
                    playbackIndex++;
                    if (playbackIndex >= songRecord.Count)
                        return;
                }
            }

            // During the first 0.1 s of a step, held half-step notes fade by ten percent per
            // update; later in the first half of the step they are cut off.
            if (ElapsedTime < 0.1f)
            {
                foreach (SoundEffectInstance sei in playbackSixteenthNotes)
                    if (sei.State == SoundState.Playing)
                        sei.Volume *= 0.9f;
            }
            else if (ElapsedTime < TimePerStep / 2)
            {
                foreach (SoundEffectInstance sei in playbackSixteenthNotes)
                    if (sei.State == SoundState.Playing)
                        sei.Stop();
                playbackSixteenthNotes.Clear();
            }
        }

        /// <summary>
        /// Call once per frame while the live song runs. Half-step slots sound once ElapsedTime
        /// passes 0.125 s in a step. At 0.25 s the step advances and that step's full-step slots
        /// sound.
        /// </summary>
        public void Update(float deltaInSec)
        {
            ElapsedTime += deltaInSec;
            if (!PlayedHalfStep && ElapsedTime > TimePerStep / 2)
            {
                for (int i = 0; i < halfSteps.GetLength(1); i++)
                {
                    if (halfSteps[CurrentStep, i] >= 0)
                    {
                        SixteenthNotes[i] = Notes[teamTimbres[i], halfSteps[CurrentStep, i]].CreateInstance();
                        // Volume example: size 30, maxSize 60, timbre row 11 (factor 0.5) and
                        // MusicVolume 10 give 0.5 × 0.5 × 1 = 0.25.
                        SixteenthNotes[i].Volume = (float)size[i] / maxSize[i] * volumeAdjustments[teamTimbres[i]] * FCOptions.MusicVolume / 10f;
                        SixteenthNotes[i].Pan = halfSingers[CurrentStep, i].GetPan();
                        if (!FCOptions.MuteAudio)
                            SixteenthNotes[i].Play();
                        // Notes are recorded even while muted, and without the music volume,
                        // which replay applies, so a muted game still produces a replayable song.
                        lastPlayed[i] = halfSteps[CurrentStep, i];
                        songRecord.Add(new NoteRecord(CurrentStep, teamTimbres[i], lastPlayed[i], true, (float)size[i] / maxSize[i] * volumeAdjustments[teamTimbres[i]], halfSingers[CurrentStep, i].GetGlobalPan()));
                    }
                }
                PlayedHalfStep = true;
            }
            if (ElapsedTime > TimePerStep)
            {
                // Subtracting rather than zeroing keeps the overshoot, so steps do not drift late
                // when frame times are uneven.
                ElapsedTime -= TimePerStep;
                PlayedHalfStep = false;
                CurrentStep = (CurrentStep + 1) % currentSong.GetLength(0);
                for (int i = 0; i < currentSong.GetLength(1); i++)
                {
                    if (currentSong[CurrentStep, i] >= 0)
                    {
                        if (!FCOptions.MuteAudio)
                            Notes[teamTimbres[i], currentSong[CurrentStep, i]].Play((float)size[i] / maxSize[i] * volumeAdjustments[teamTimbres[i]] * FCOptions.MusicVolume / 10f, 0f, singers[CurrentStep, i].GetPan());
                        lastPlayed[i] = currentSong[CurrentStep, i];
                        songRecord.Add(new NoteRecord(CurrentStep, teamTimbres[i], lastPlayed[i], false, (float)size[i] / maxSize[i] * volumeAdjustments[teamTimbres[i]], singers[CurrentStep, i].GetGlobalPan()));
                    }
                }
                // The per-step capture count restarts, so ReportCapture can again fill full-step
                // slots.
                for (int i = 0; i < recentCaps.Length; i++)
                    recentCaps[i] = 0;
            }
            // The fade is applied per call. At 60 updates per second about six calls fall within
            // 0.1 s, leaving roughly 0.9^6 ≈ 0.53 of the volume before the stop.
            if (ElapsedTime < 0.1f)
            {
                foreach (SoundEffectInstance sei in SixteenthNotes)
                    if (sei != null && sei.State == SoundState.Playing)
                        sei.Volume *= 0.9f;
            }
            else if (ElapsedTime < TimePerStep / 2)
            {
                foreach (SoundEffectInstance sei in SixteenthNotes)
                    if (sei != null && sei.State == SoundState.Playing)
                        sei.Stop();
            }
        }

        /// <summary>
        /// Returns when the note will sound, in steps. With CurrentStep 5 it gives 6 for a full
        /// step, 5.5 for this step's half step or 6.5 for the next step's. The value is not
        /// wrapped, so at step 31 a full step returns 32 while the slot written is 0. A negative
        /// team returns -1 and schedules nothing.
        /// </summary>
        public float ReportCapture(int team, Boid singer)
        {
            if (team < 0)
                return -1f;
            int newNote;
            // A team's first note is uniform over the 11. After that, one capture in five repeats
            // the last note. Otherwise the last note moves by a truncated Util.getNormalRandom(0f,
            // 2f) offset, clamped to 0–10 and redrawn until it differs; for example, last note 10
            // with offset 1.7 clamps back to 10 and is redrawn.
            if (lastPlayed[team] < 0)
                newNote = Util.random.Next(Notes.GetLength(1));
            else if (Util.random.Next(5) == 0)
                newNote = lastPlayed[team];
            else
                do { newNote = Math.Min(Notes.GetLength(1) - 1, Math.Max(0, lastPlayed[team] + (int)Util.getNormalRandom(0f, 2f))); } while (newNote == lastPlayed[team]);
            float newTime = -1;
            recentCaps[team]++;
            // The first seven captures in a step target the next full step, each overwriting the
            // one before. The eighth and later go to a half step: this step's if its half step has
            // not played yet, otherwise the next step's.
            if (recentCaps[team] > notesPerMeasure - 1)
            {
                if (PlayedHalfStep)
                {
                    halfSteps[(CurrentStep + 1) % currentSong.GetLength(0), team] = newNote;
                    halfSingers[(CurrentStep + 1) % currentSong.GetLength(0), team] = singer;
                    newTime = CurrentStep + 1.5f;
                }
                else
                {
                    halfSteps[CurrentStep, team] = newNote;
                    halfSingers[CurrentStep, team] = singer;
                    newTime = CurrentStep + 0.5f;
                }
            }
            else
            {
                currentSong[(CurrentStep + 1) % currentSong.GetLength(0), team] = newNote;
                singers[(CurrentStep + 1) % currentSong.GetLength(0), team] = singer;
                newTime = CurrentStep + 1;
            }
            return newTime;
        }

        /// <summary>
        /// maxSize is the largest size seen since ResetSong, so volume scales by current size
        /// relative to that peak: a peak of 40 and a current size of 10 give 0.25.
        /// </summary>
        internal void ReportTeamSize(int newSize, int team)
        {
            size[team] = newSize;
            if (newSize > maxSize[team])
                maxSize[team] = newSize;
        }

        public int[] GetTeamSong(int team)
        {
            int[] returnValue = new int[currentSong.GetLength(0)];
            for (int i = 0; i < returnValue.Length; i++)
                returnValue[i] = currentSong[i, team];
            return returnValue;
        }

        internal int[] GetTeamHalfSteps(int team)
        {
            int[] returnValue = new int[halfSteps.GetLength(0)];
            for (int i = 0; i < returnValue.Length; i++)
                returnValue[i] = halfSteps[i, team];
            return returnValue;
        }

        internal bool PlaybackComplete()
        {
            return playbackIndex >= songRecord.Count;
        }

        /// <summary>
        /// Counts loop wraps, where a wrap is a step lower than the previous record's step, or a
        /// repeat of the previous record's step, note and timbre, then adds 32 steps per wrap. For
        /// example, first step 3, last step 10 and one wrap give 0.25 × (10 + 32 − 3 + 1) = 10 s.
        /// </summary>
        internal static float GetSongLength(NoteRecord[] noteRecord)
        {
            if (noteRecord.Length == 0)
                return 0f;
            int extraLoops = 0;
            for (int i = 1; i < noteRecord.Length; i++)
                if (noteRecord[i].step < noteRecord[i - 1].step || (noteRecord[i].step == noteRecord[i - 1].step && noteRecord[i].note == noteRecord[i - 1].note && noteRecord[i].timbre == noteRecord[i - 1].timbre))
                    extraLoops++;
            return TimePerStep * (noteRecord[noteRecord.Length - 1].step + extraLoops * notesPerMeasure * 4 - noteRecord[0].step + 1);
        }
    }
}
