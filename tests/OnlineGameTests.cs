using System;
using System.Linq;
using System.Threading;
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
    /// Game windows are made one at a time, and after the tests that run in parallel, so the
    /// online games here have UDP 22846 to themselves.
    /// </summary>
    [CollectionDefinition("Game window", DisableParallelization = true)]
    public class GameWindowCollection { }

    /// <summary>
    /// A host and a guest on one game window, each with its own screens: the host's are the
    /// game's, and the guest joins the host's game through the lobby as the title lobby joins it.
    /// </summary>
    [Collection("Game window")]
    public class OnlineGameTests : IDisposable
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
        static int games;

        readonly NetworkStateManagementGame game;
        readonly ScreenManager hostScreens, guestScreens;
        readonly GameSpyPeerComponent hostPeer, guestPeer;
        readonly LidgrenServerANL server;
        readonly LidgrenClientANL client;
        readonly string hostNick = "host" + ++games, guestNick = "guest" + games;
        GameplayScreen atHost, atGuest;

        public OnlineGameTests()
        {
            // A process plays no sound after its first game is disposed, and the shared menu
            // background belongs to the game that made it.
            FCOptions.MuteAudio = true;
            BackgroundScreen.background = null;
            game = new NetworkStateManagementGame();
            game.RunOneFrame();
            hostScreens = game.Components.OfType<ScreenManager>().Single();
            guestScreens = new ScreenManager(game);
            guestScreens.Initialize();
            guestPeer = Lobby.LogIn(null, guestNick);
            hostPeer = game.Components.OfType<GameSpyPeerComponent>().Single();
            hostPeer.Connect(hostNick);
            Lobby.Until(() => hostPeer.PlayersInRoom.Contains(hostNick) && guestPeer.PlayersInRoom.Contains(guestNick), hostPeer, guestPeer);
            GSServer listed = null;
            guestPeer.ServerListAddEvent += (s, e) => { if (e.Server.Name == hostNick) listed = e.Server; };
            hostPeer.StartServerWithSettings(new GameSettings(true), "");
            server = new LidgrenServerANL(game);
            Lobby.Until(() => !(listed is null), hostPeer, guestPeer);
            client = (LidgrenClientANL)guestPeer.ConnectToServer(listed, "");
            guestPeer.StartServerWithSettings(new GameSettings(true), "");
            Lobby.Until(() => client.Client.Status == NetConnectionStatus.Connected, hostPeer, guestPeer);
            GameSettings hostSettings = new GameSettings(true) { PlayerCount = 2, NeutralCount = 5 };
            GameSettings guestSettings = new GameSettings(true) { PlayerCount = 2 };
            foreach (GameSettings settings in new[] { hostSettings, guestSettings })
            {
                settings.SetPlayerControlled(0, true);
                settings.SetPlayerControlled(1, true);
            }
            Sync(hostSettings, guestSettings);
        }

        public void Dispose()
        {
            server.EndGame();
            guestPeer.Disconnect();
            hostPeer.Disconnect();
            game.Dispose();
        }

        /// <summary>
        /// Both sides synchronize into new games, as the staging screen starts them (a guest given
        /// no settings is synchronizing already).
        /// </summary>
        void Sync(GameSettings hostSettings, GameSettings guestSettings)
        {
            GameplayScreen wasAtHost = atHost, wasAtGuest = atGuest;
            FCOptions.Name = hostNick;
            LoadingScreen.Load(hostScreens, false, null, new SyncGameDataScreen(server, hostSettings));
            FCOptions.Name = guestNick;
            if (guestSettings != null)
                LoadingScreen.Load(guestScreens, false, null, new SyncGameDataScreen(client, guestSettings));
            Pump(() => (atHost = Top<GameplayScreen>(hostScreens)) != wasAtHost && atHost != null
                && (atGuest = Top<GameplayScreen>(guestScreens)) != wasAtGuest && atGuest != null);
        }

        static T Top<T>(ScreenManager screens) where T : GameScreen
        {
            return screens.GetScreens().OfType<T>().LastOrDefault();
        }

        void Pump(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                foreach (ScreenManager screens in new[] { hostScreens, guestScreens })
                {
                    screens.Update(Frame);
                    screens.Draw(Frame);
                }
                hostPeer.Update(Frame);
                guestPeer.Update(Frame);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void GuestGetsTheHostsTeamsAndBoidsAndStaysInStep()
        {
            Assert.Equal((0, 1), (atHost.Settings.ActiveTeam, atGuest.Settings.ActiveTeam));
            Assert.Equal(new[] { hostNick, guestNick }, atGuest.Settings.teamNames.Take(2));
            Assert.Equal(atHost.Settings.teamColors, atGuest.Settings.teamColors);
            Assert.Equal(atHost.GetFlock().GetBoidInfo().Count, atGuest.GetFlock().GetBoidInfo().Count);

            // A boid the host's game hands to the guest's team changes team in the guest's game.
            BoidInfo boid = atHost.GetFlock().GetBoidInfo(2);
            boid.Team = 1;
            atHost.GetFlock().SetBoidInfo(2, boid, null);
            Pump(() => atGuest.GetFlock().GetBoidInfo(2).Team == 1);
        }

        [Fact]
        public void AGuestWhoseWaitRunsOutAsTheGameArrivesStillStarts()
        {
            // Screens of their own, so that the games running now take none of the messages.
            ScreenManager host = new ScreenManager(game), guest = new ScreenManager(game);
            host.Initialize();
            guest.Initialize();
            FCOptions.Name = guestNick;
            guest.AddScreen(new SyncGameDataScreen(client, new GameSettings(true) { PlayerCount = 2 }), null);
            guest.Update(Frame);
            FCOptions.Name = hostNick;
            host.AddScreen(new SyncGameDataScreen(server, atHost.Settings), null);
            for (int i = 0; i < 10; i++)
            {
                host.Update(Frame);
                Thread.Sleep(20);
            }

            // The guest's three seconds run out in the frame that brings the game.
            guest.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(4)));
            for (int i = 0; i < 100 && (Top<GameplayScreen>(host) == null || Top<GameplayScreen>(guest) == null); i++)
            {
                foreach (ScreenManager screens in new[] { host, guest })
                {
                    screens.Update(Frame);
                    screens.Draw(Frame);
                }
                Thread.Sleep(5);
            }
            Assert.NotNull(Top<GameplayScreen>(host));
            Assert.NotNull(Top<GameplayScreen>(guest));
        }

        [Fact]
        public void AnOnlineGameWithNoWinnerHasItsResults()
        {
            InfluenceGame played = new InfluenceGame(true, atHost.Settings, game);
            played.LoadContent(game.Content, game.GraphicsDevice, game);
            played.SetFlock(atHost.GetFlock());
            for (int i = 0; i < 3; i++)
                played.Update(Frame);
            GameResultsScreen results = new GameResultsScreen(played, server, atHost.Settings);
            hostScreens.AddScreen(results, null);
            Assert.Contains(results, hostScreens.GetScreens());
        }

        [Fact]
        public void ResyncPlayerLeftAndHostCancel()
        {
            // A game frame with 255 teams asks the guest to synchronize again.
            AbstractDataBuffer resync = server.GetOutBuffer();
            resync.Write((byte)1);
            resync.Write(0f);
            resync.Write((byte)255);
            server.SendDataToAll(resync, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
            Pump(() => Top<SyncGameDataScreen>(guestScreens) != null);
            Sync(atHost.Settings, null);

            // The guest leaving the room turns its team over to the AI at the host.
            guestPeer.LeaveGameRoom();
            Pump(() => !atHost.Settings.IsPlayerControlled(1));
            Assert.True(atHost.Settings.IsPlayerControlled(0));

            server.EndGame();
            Pump(() => Top<ToastMessage>(guestScreens) != null);
            Assert.NotNull(Top<GSTitleLobbyScreen>(guestScreens));
        }
    }
}
