/*
 * Keeps the player's preferences and statistics in one static OptionsStruct, read from options.dat
 * under FCOptionsLocation.FILE_LOCATION when the class is first used and written back as XML. The
 * static constructor either loads the file and steps an older fileVersion up to FILE_VERSION, or
 * builds defaults through RebuildOptions. Most property setters store their value and then rewrite
 * the whole file at once, so each assignment costs a full serialize. Per-player values live in
 * arrays of ten, read and written at the index given by SaveSlot. Settings such as AI level,
 * counts and audio are shared by all slots.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Options/Preferences which should be saved to file
    /// </summary>
    public static class FCOptions
    {
        //Change this value when something is removed or sementics change
        private static OptionsStruct _options;
        /// <summary>
        /// Target version for the upgrade chain in the static constructor; a file with any other
        /// version is either migrated step by step or rebuilt.
        /// </summary>
        private const int FILE_VERSION = 23;

        /// <summary>
        /// Loads options from an xml file
        /// </summary>
        static FCOptions()
        {
            // The path is FILE_LOCATION joined by plain string concatenation, so a non-empty
            // FILE_LOCATION must end with a separator. An empty one makes the file resolve
            // relative to the working directory.
            if (File.Exists(FCOptionsLocation.FILE_LOCATION + "options.dat"))
            {
                // this shape of stream is human readable, you might
                // like to try StringReader when testing
                TextReader reader = null;
                try
                {
                    XmlSerializer deserializer =
                                new XmlSerializer(typeof(OptionsStruct));
                    reader = new StreamReader(FCOptionsLocation.FILE_LOCATION + "options.dat");
                    _options = (OptionsStruct)deserializer.Deserialize(reader);
                    reader.Close();
                }
                catch
                {
                    // Any deserialization failure, including a malformed file, closes the reader
                    // if it was opened and falls back to defaults, discarding the stored options.
                    if (reader != null)
                        reader.Close();
                    RebuildOptions();
                }
                // Each pass handles the current version. A known version applies its change and
                // increments FileVersion, and since the FileVersion setter writes the file, every
                // step is saved as it happens. A version without a branch, such as 16 to 18 or
                // anything above FILE_VERSION, calls RebuildOptions, which sets the version to
                // FILE_VERSION and so ends the loop. For example, a file at 20 sets StartZoomedIn,
                // then at 21 clears FastGraphics, then at 22 adds the achievements array and stops
                // at 23.
                try
                {
                    //keep file up to date
                    while (FileVersion != FILE_VERSION)
                    {
                        if (FileVersion == 22) // build 479
                        {
                            _options.achievementsUnlocked = new uint[10];
                            FileVersion++;
                        }
                        else if (FileVersion == 21) // build 459
                        {
                            FastGraphics = false;
                            FileVersion++;
                        }
                        else if (FileVersion == 20) // build 435
                        {
                            StartZoomedIn = true;
                            FileVersion++;
                        }
                        else if (FileVersion == 19) // Build 434
                        {
                            // Derives the volume from the mute flag: a muted file gets 0,
                            // otherwise the same 10 that RebuildOptions uses.
                            MusicVolume = (MuteAudio ? 0 : 10);
                            FileVersion++;
                        }
                        else if (FileVersion == 15) // Build 420
                        {
                            // Version 15 only advances to 16. Because 16 has no branch, such a
                            // file still ends in RebuildOptions on the next pass.
                            FileVersion++;
                        }
                        else
                            RebuildOptions();
                    }
                }
                catch (Exception)
                {
                    // Any exception during migration discards the loaded options in favor of
                    // defaults.
                    RebuildOptions();
                }
            }
            else
            {
                RebuildOptions();
            }
        }

        /// <summary>
        /// Replaces all options with defaults and writes them at once. Per-player arrays get ten
        /// save slots and the popularity and nemesis tables get 16 rows. fileVersion is set to
        /// FILE_VERSION, so the upgrade loop sees nothing left to do. Fields not assigned here,
        /// such as startZoomedIn, keep their type defaults.
        /// </summary>
        public static void RebuildOptions()
        {
            _options = new OptionsStruct();
            _options.fileVersion = FILE_VERSION;
            _options.color = new Color[10];
            _options.insignia = new byte[10];
            _options.ship = new byte[10];
            _options.mute = false;
            _options.musicVol = 10;
            _options.allowRightClickRestart = true;
            _options.name = new string[10];
            for (int i = 0; i < 10; i++)
            {
                // Each slot starts with gray scaled by 0.5, which halves alpha as well as the
                // color channels, and with an empty name rather than null.
                _options.color[i] = Color.Gray * 0.5f;
                _options.name[i] = "";
            }
            _options.darkBG = false;
            _options.fastGraphics = false;
            _options.singleAILevel = 5;
            _options.singleNeutralCount = 150;
            _options.singlePlayerCount = 7;
            _options.singleRespawn = false;
            _options.multiAILevel = 3;
            _options.multiNeutralCount = 150;
            _options.multiPlayerCount = 7;
            _options.multiRespawn = false;
            _options.singleEgoCount = _options.multiEgoCount = 5;
            _options.timePlayed = new ulong[10];
            _options.saveSlot = 0;

            _options.singleTeamPlay = false;
            _options.multiTeamPlay = false;
            _options.hasSeenVanquish = new bool[10];
            _options.hasSeenOvertake = new bool[10];

            _options.idsTaken = new ulong[10];
            _options.idsWon = new ulong[10];
            _options.singleWins = new uint[10];
            _options.singleLosses = new uint[10];
            _options.multiWins = new uint[10];
            _options.multiLosses = new uint[10];
            _options.secondsPlayed = new float[10];
            _options.mostPopular = new ulong[16][];
            _options.allegianceNemeses = new ulong[16][];
            // Each of the 16 rows gets 64 popularity counters and 16 nemesis counters, so the
            // nemesis data forms a 16 by 16 table.
            for (int i = 0; i < 16; i++)
            {
                _options.mostPopular[i] = new ulong[64];
                _options.allegianceNemeses[i] = new ulong[16];
            }
            _options.allegiancesSeen = new ulong[16];
            _options.allegiancVictories = new ulong[16];

            _options.achievementsUnlocked = new uint[10];

            WriteOptionsFile();
        }

        /// <summary>
        /// Setting this writes the file, which the upgrade loop relies on to persist each step.
        /// </summary>
        public static uint FileVersion
        {
            get { return _options.fileVersion; }
            set
            {
                _options.fileVersion = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Index used by every per-slot property; with the arrays RebuildOptions creates, it must
        /// stay within 0 to 9.
        /// </summary>
        public static int SaveSlot
        {
            get { return _options.saveSlot; }
            set
            {
                _options.saveSlot = value;
                WriteOptionsFile();
            }
        }
        public static int MusicVolume
        {
            get { return _options.musicVol; }
            set
            {
                _options.musicVol = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Holds only the seconds past the last whole minute, because the setter moves whole
        /// minutes into TimePlayed. For example, setting 135 adds 2 to TimePlayed and stores 15,
        /// while values under 60 are stored as given.
        /// </summary>
        public static float SecondsPlayed
        {
            get { return _options.secondsPlayed[SaveSlot]; }
            set
            {
                if (value >= 60f)
                    _options.timePlayed[SaveSlot] += (ulong)(value / 60f);
                _options.secondsPlayed[SaveSlot] = value % 60f;

                WriteOptionsFile();
            }
        }
        /// <summary>
        /// TimePlayed's setter does not write, so it is reset first and the SecondsPlayed
        /// assignment that follows saves both.
        /// </summary>
        public static void ResetTime()
        {
            TimePlayed = 0;
            SecondsPlayed = 0;
        }
        /// <summary>
        /// Counts whole minutes for the current slot; the private setter leaves saving to
        /// SecondsPlayed or any other writing setter.
        /// </summary>
        public static ulong TimePlayed
        {
            get { return _options.timePlayed[SaveSlot]; }
            private set
            {
                _options.timePlayed[SaveSlot] = value;
            }
        }
        /// <summary>
        /// Unlike most setters, this one only changes memory; the value reaches options.dat with
        /// the next setter that writes the file.
        /// </summary>
        public static ulong BoidsOvertaken
        {
            get { return _options.idsTaken[SaveSlot]; }
            set
            {
                _options.idsTaken[SaveSlot] = value;
            }
        }
        public static ulong BoidsWon
        {
            get { return _options.idsWon[SaveSlot]; }
            set
            {
                _options.idsWon[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static uint SingleWins
        {
            get { return _options.singleWins[SaveSlot]; }
            set
            {
                _options.singleWins[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static uint SingleLosses
        {
            get { return _options.singleLosses[SaveSlot]; }
            set
            {
                _options.singleLosses[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static uint MultiWins
        {
            get { return _options.multiWins[SaveSlot]; }
            set
            {
                _options.multiWins[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static uint MultiLosses
        {
            get { return _options.multiLosses[SaveSlot]; }
            set
            {
                _options.multiLosses[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Returns the live table, so callers can change counts in place and assign it back to
        /// save.
        /// </summary>
        public static ulong[][] TypePopularity
        {
            get { return _options.mostPopular; }
            set
            {
                _options.mostPopular = value;
                // Scans rows in order, and the first row holding a zero ends the loop with a
                // write. Each row before it, having no zero, has every entry decreased by one, and
                // full passes repeat until some entry reaches zero. For example, rows {3, 5} and
                // {0, 2} leave the first row as {2, 4} and the second untouched. Since the array
                // is stored by reference, the caller's own array is changed too.
                while (true)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < _options.mostPopular[i].Length; j++)
                        {
                            if (_options.mostPopular[i][j] == 0)
                            {
                                WriteOptionsFile();
                                return;
                            }
                        }
                        //decrement all
                        for (int j = 0; j < _options.mostPopular[i].Length; j++)
                        {
                            _options.mostPopular[i][j]--;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores the table and rescales it with the same decrement loop as TypePopularity before
        /// writing.
        /// </summary>
        public static ulong[][] AllegianceNemeses
        {
            get { return _options.allegianceNemeses; }
            set
            {
                _options.allegianceNemeses = value;
                while (true)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < _options.allegianceNemeses[i].Length; j++)
                        {
                            if (_options.allegianceNemeses[i][j] == 0)
                            {
                                WriteOptionsFile();
                                return;
                            }
                        }
                        //decrement all
                        for (int j = 0; j < _options.allegianceNemeses[i].Length; j++)
                        {
                            _options.allegianceNemeses[i][j]--;
                        }
                    }
                }
            }
        }
        public static ulong[] AllegiancesSeen
        {
            get { return _options.allegiancesSeen; }
            set
            {
                _options.allegiancesSeen = value;
                WriteOptionsFile();
            }
        }
        public static ulong[] AllegianceVictories
        {
            get { return _options.allegiancVictories; }
            set
            {
                _options.allegiancVictories = value;
                WriteOptionsFile();
            }
        }
        public static bool HasSeenVanquish
        {
            get { return _options.hasSeenVanquish[SaveSlot]; }
            set
            {
                _options.hasSeenVanquish[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static bool HasSeenOvertake
        {
            get { return _options.hasSeenOvertake[SaveSlot]; }
            set
            {
                _options.hasSeenOvertake[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Saved counterpart of TempPlayerColor; both use the slot chosen by SaveSlot.
        /// </summary>
        public static Color PlayerColor
        {
            get { return _options.color[SaveSlot]; }
            set
            {
                _options.color[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Changes the slot's color without writing the file, so the color is saved only if a later
        /// writing setter runs. It has no getter, and PlayerColor reads the same slot.
        /// </summary>
        public static Color TempPlayerColor
        {
            set { _options.color[SaveSlot] = value; }
        }
        //ships are indeces into a list of strings in (FleetSetupScreen)
        public static byte PlayerShip
        {
            get { return _options.ship[SaveSlot]; }
            set
            {
                _options.ship[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        public static byte PlayerInsignia
        {
            get { return _options.insignia[SaveSlot]; }
            set
            {
                _options.insignia[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        // ai level: current level/10 + 1
        public static int SingleAILevel
        {
            get { return _options.singleAILevel; }
            set
            {
                _options.singleAILevel = value;
                WriteOptionsFile();
            }
        }
        public static int SingleNeutralCount
        {
            get { return _options.singleNeutralCount; }
            set
            {
                _options.singleNeutralCount = value;
                WriteOptionsFile();
            }
        }
        public static int SinglePlayerCount
        {
            get { return _options.singlePlayerCount; }
            set
            {
                _options.singlePlayerCount = value;
                WriteOptionsFile();
            }
        }
        // ai level: current level/10 + 1
        public static int MultiAILevel
        {
            get { return _options.multiAILevel; }
            set
            {
                _options.multiAILevel = value;
                WriteOptionsFile();
            }
        }
        public static int MultiNeutralCount
        {
            get { return _options.multiNeutralCount; }
            set
            {
                _options.multiNeutralCount = value;
                WriteOptionsFile();
            }
        }
        public static int MultiPlayerCount
        {
            get { return _options.multiPlayerCount; }
            set
            {
                _options.multiPlayerCount = value;
                WriteOptionsFile();
            }
        }
        public static bool SingleTeamPlay
        {
            get { return _options.singleTeamPlay; }
            set
            {
                _options.singleTeamPlay = value;
                WriteOptionsFile();
            }
        }
        public static bool MultiTeamPlay
        {
            get { return _options.multiTeamPlay; }
            set
            {
                _options.multiTeamPlay = value;
                WriteOptionsFile();
            }
        }
        public static int SingleEgoCount
        {
            get { return _options.singleEgoCount; }
            set
            {
                _options.singleEgoCount = value;
                WriteOptionsFile();
            }
        }
        public static int MultiEgoCount
        {
            get { return _options.multiEgoCount; }
            set
            {
                _options.multiEgoCount = value;
                WriteOptionsFile();
            }
        }
        public static bool MuteAudio
        {
            get { return _options.mute; }
            set
            {
                _options.mute = value;
                WriteOptionsFile();
            }
        }
        public static bool AllowRightClickRestart
        {
            get { return _options.allowRightClickRestart; }
            set
            {
                _options.allowRightClickRestart = value;
                WriteOptionsFile();
            }
        }
        public static bool StartZoomedIn
        {
            get { return _options.startZoomedIn; }
            set
            {
                _options.startZoomedIn = value;
                WriteOptionsFile();
            }
        }
        public static bool DarkBG
        {
            get { return _options.darkBG; }
            set
            {
                _options.darkBG = value;
                WriteOptionsFile();
            }
        }
        /// <summary>
        /// Fast graphics mode doesn't draw the heightmap, clouds, or stars
        /// </summary>
        public static bool FastGraphics
        {
            get { return _options.fastGraphics; }
            set
            {
                _options.fastGraphics = value;
                WriteOptionsFile();
            }
        }
        public static bool SingleRespawn
        {
            get { return _options.singleRespawn; }
            set
            {
                _options.singleRespawn = value;
                WriteOptionsFile();
            }
        }
        public static bool MultiRespawn
        {
            get { return _options.multiRespawn; }
            set
            {
                _options.multiRespawn = value;
                WriteOptionsFile();
            }
        }
        public static string Name
        {
            get { return _options.name[SaveSlot]; }
            set
            {
                _options.name[SaveSlot] = value;
                WriteOptionsFile();
            }
        }
        // a bitmask of the achievements this player has unlocked
        public static uint Achievements
        {
            get { return _options.achievementsUnlocked[SaveSlot]; }
            set
            {
                _options.achievementsUnlocked[SaveSlot] = value;
                WriteOptionsFile();
            }
        }

        /// <summary>
        /// Serializes the whole struct every time and overwrites options.dat through
        /// FileMode.Create. It creates FILE_LOCATION first when that is not empty; an empty
        /// location writes relative to the working directory.
        /// </summary>
        private static void WriteOptionsFile()
        {
            XmlSerializer serializer =
                new XmlSerializer(typeof(OptionsStruct));
            if (FCOptionsLocation.FILE_LOCATION != "")
            {
                if (!Directory.Exists(FCOptionsLocation.FILE_LOCATION))
                    Directory.CreateDirectory(FCOptionsLocation.FILE_LOCATION);
            }
            using (FileStream write_stream = new FileStream(FCOptionsLocation.FILE_LOCATION + "options.dat", FileMode.Create, FileAccess.Write))
                serializer.Serialize(write_stream, _options);
        }

        /// <summary>
        /// Saves the GameSettings from the previous game to these preferences
        /// </summary>
        /// <param name="settings"></param>
        internal static void SetFromSettings(GameSettings settings, bool multiplayer)
        {
            // Each assignment writes the file, so saving one game's settings rewrites options.dat
            // six times.
            if (multiplayer)
            {
                MultiAILevel = settings.AILevel;
                MultiNeutralCount = settings.NeutralCount;
                // Stores one less than the game's player count, so a game with 8 players is saved
                // as 7.
                MultiPlayerCount = settings.PlayerCount - 1;
                MultiEgoCount = settings.EgoCount;
                MultiRespawn = settings.Respawn;
                MultiTeamPlay = settings.TeamPlay;
            }
            else
            {
                SingleAILevel = settings.AILevel;
                SingleNeutralCount = settings.NeutralCount;
                SinglePlayerCount = settings.PlayerCount - 1;
                SingleEgoCount = settings.EgoCount;
                SingleRespawn = settings.Respawn;
                SingleTeamPlay = settings.TeamPlay;
            }
        }
    }
}
