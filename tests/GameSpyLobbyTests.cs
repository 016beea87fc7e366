/*
 * Runs the GameSpy-style lobby end to end against an in-process LobbyServer. Each player is a
 * GameSpyPeerComponent that moves forward only when its Update is called, so Lobby.Until pumps
 * every component named until a condition holds. One test takes two players through chat, hosting,
 * the server list, joining, readiness, start and leaving, with a real Lidgren host layer standing
 * in for the host's game on UDP 22846. The other shows that a nick already in the room sends the
 * newcomer to the name entry screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using GameSpyLobby;
using Lidgren.Network;
using Microsoft.Xna.Framework;
using NetworkStateManagement;
using NetworkStateManagement.GSNet;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The lobby server the tests' players meet through, on 127.0.0.1 and a port of its own.
    /// </summary>
    static class Lobby
    {
        /// <summary>
        /// The static constructor below runs before LogIn is first used, so the port is already
        /// published in INFLUENCE_LOBBY_PORT when any component is made.
        /// </summary>
        static readonly LobbyServer server = new LobbyServer(IPAddress.Loopback, 0);

        static Lobby()
        {
            Environment.SetEnvironmentVariable("INFLUENCE_LOBBY_PORT", server.Port.ToString());
        }

        internal static GameSpyPeerComponent LogIn(Game game, string nick)
        {
            GameSpyPeerComponent component = new GameSpyPeerComponent(game);
            component.Initialize();
            component.Connect(nick);
            return component;
        }

        /// <summary>
        /// Each component must be listed here, or it never processes its traffic. The loop gives up
        /// after five seconds, and the final assert then fails the test.
        /// </summary>
        internal static void Until(Func<bool> done, params GameSpyPeerComponent[] components)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 5)
            {
                foreach (GameSpyPeerComponent component in components) component.Update(new GameTime());
                Thread.Sleep(5);
            }
            Assert.True(done());
        }
    }

    /// <summary>
    /// Players meet in the lobby as the game's screens drive the component; a game's host listens
    /// on UDP 22846.
    /// </summary>
    [Collection("UDP 22846")]
    public class GameSpyLobbyTests
    {
        [Fact]
        public void PlayersChatHostJoinReadyStartAndLeave()
        {
            // No Game is passed, so these players have no screens to drive.
            GameSpyPeerComponent ann = Lobby.LogIn(null, "ann"), bob = Lobby.LogIn(null, "bob");
            List<string> annChat = new List<string>(), bobChat = new List<string>();
            ann.ChatMessageReceivedEvent += (s, e) => annChat.Add(e.Message);
            bob.ChatMessageReceivedEvent += (s, e) => bobChat.Add(e.Message);
            GSServer listed = null;
            bob.ServerListAddEvent += (s, e) => listed = e.Server;
            bool started = false;
            bob.GameStartedByHostEvent += (s, e) => started = true;

            // Each player must see the other, and bob must also see himself, before chat is sent.
            Lobby.Until(() => ann.PlayersInRoom.Contains("bob") && bob.PlayersInRoom.Contains("ann") && bob.PlayersInRoom.Contains("bob"), ann, bob);
            ann.SendChatMessage("hi bob");
            bob.SendChatMessage("hi ann");
            // Chat arrives prefixed with the sender's nick and a colon.
            Lobby.Until(() => annChat.Contains("bob: hi ann") && bobChat.Contains("ann: hi bob"), ann, bob);

            ann.StartServerWithSettings(new GameSettings { PlayerCount = 4, EgoCount = 2, TeamPlay = true, AILevel = 3, NeutralCount = 40 }, "");
            Lobby.Until(() => !(listed is null), ann, bob);
            // The listing starts with the host as its one player out of the PlayerCount of 4.
            Assert.Equal(("ann", 1, 4), (listed.Name, listed.NumPlayers, listed.MaxPlayers));
            // Respawn was not set, so it is listed as false.
            Assert.Equal((2, true, false, 3, 40), (listed.EgoCount, listed.TeamPlay, listed.Respawn, listed.AILevel, listed.NeutralCount));

            // This layer is the game host that the listed server points at. It is ended in finally
            // so the port is free for the other tests in the collection.
            LidgrenServerANL host = new LidgrenServerANL(null);
            try
            {
                LidgrenClientANL client = (LidgrenClientANL)bob.ConnectToServer(listed, "");
                bob.StartServerWithSettings(new GameSettings(), "");
                bob.Ready = true;
                // The same listed object is expected to reach NumPlayers 2 once bob joins, while
                // bob's Lidgren client connects to the host layer.
                Lobby.Until(() => ann.IsReady("bob") && listed.NumPlayers == 2 && client.Client.Status == NetConnectionStatus.Connected, ann, bob);
                // AllReady is false while ann herself is not ready.
                Assert.False(ann.AllReady());
                ann.Ready = true;
                Lobby.Until(() => ann.AllReady(), ann, bob);
                ann.StartGame();
                Lobby.Until(() => started, ann, bob);
                string left = null;
                // The handler is attached only after the start, so only bob's leaving sets it.
                ann.PlayerLeftRoomEvent += (s, e) => left = e.Nick;
                bob.LeaveGameRoom();
                Lobby.Until(() => left == "bob", ann, bob);
            }
            finally
            {
                host.EndGame();
            }
        }
    }

    [Collection("Game window")]
    public class GameSpyNickTests
    {
        [Fact]
        public void TakenNickAsksForAnotherName()
        {
            // A real Game and ScreenManager are needed here because the refused player reacts by
            // adding a screen to it.
            using (Game game = new Game())
            {
                ScreenManager screens = new ScreenManager(game);
                game.Components.Add(screens);
                GameSpyPeerComponent cy = Lobby.LogIn(null, "cy");
                Lobby.Until(() => cy.PlayersInRoom.Contains("cy"), cy);
                // The nick differs from "cy" only in case, and it still counts as taken.
                GameSpyPeerComponent copy = Lobby.LogIn(game, "Cy");
                Lobby.Until(() => screens.GetScreens().Any(s => s is NameEntryScreen), cy, copy);
                // The refused copy never enters the room, so it sees nobody in it.
                Assert.Empty(copy.PlayersInRoom);
            }
        }
    }
}
