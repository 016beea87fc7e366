/*
 * Holds saved options and statistics as one serializable struct. It has colour, ship, insignia and
 * name arrays, audio and display switches, separate single-player and multiplayer match settings,
 * a file version, and arrays of play time, wins, losses and allegiance tallies. Because it is a
 * struct with array fields, copying it copies only the array references, so the copies share those
 * arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace NetworkStateManagement.Screens
{
    [Serializable]
    public struct OptionsStruct
    {
        public Color[] color;
        public byte[] ship; public byte[] insignia;
        public bool mute;
        public int musicVol;
        public bool startZoomedIn;
        public bool allowRightClickRestart;
        public string[] name;

        public int singleAILevel, singleNeutralCount, singlePlayerCount;
        public int multiAILevel, multiNeutralCount, multiPlayerCount;

        public bool singleRespawn, multiRespawn;
        public bool darkBG, fastGraphics;

        public int saveSlot;

        public uint fileVersion;
        public bool singleTeamPlay, multiTeamPlay;

        public int singleEgoCount, multiEgoCount;

        public bool[] hasSeenVanquish;
        public bool[] hasSeenOvertake;

        public ulong[] timePlayed;
        public float[] secondsPlayed;
        public ulong[] idsTaken;
        public ulong[] idsWon;
        public uint[] singleWins;
        public uint[] multiWins;
        public uint[] singleLosses;
        public uint[] multiLosses;
        /// <summary>
        /// Jagged arrays: each inner array is sized on its own and may differ in length.
        /// </summary>
        public ulong[][] mostPopular;
        public ulong[][] allegianceNemeses;
        public ulong[] allegiancesSeen;
        public ulong[] allegiancVictories;
        public uint[] achievementsUnlocked;
    }
}
