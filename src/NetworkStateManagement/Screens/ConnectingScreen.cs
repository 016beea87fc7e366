/*
 * Screen shown while a network client connects. Each active update checks the connection and
 * leaves the screen once it is ready, and Draw shows a centered waiting message.
 */
using Microsoft.Xna.Framework;
using Lidgren.Network;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.GSNet;

namespace NetworkStateManagement.Screens
{
    class ConnectingScreen : GameScreen
    {
        AbstractNetworkLayer anl;
        GameSpyPeerComponent gspc;
        public ConnectingScreen()
            : base()
        {
        }
        public ConnectingScreen(AbstractNetworkLayer networkSession, GameSpyPeerComponent component)
        {
            this.anl = networkSession;
            this.gspc = component;
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                // A null network layer exits at once. Otherwise the layer is treated as a Lidgren
                // client, and the screen closes only when its server connection exists and reports
                // Connected.
                if ((anl == null) || ((anl as LidgrenClientANL).Client.ServerConnection != null && (anl as LidgrenClientANL).Client.ServerConnection.Status == NetConnectionStatus.Connected))
                {
                    //use connection
                    ExitScreen();
                }
            }
        }
        public override void Draw(GameTime gameTime)
        {
            //unfortunately, no apparent font with a line break
            ScreenManager.SpriteBatch.Begin();
            // Subtracting half the measured string size centers the text on the point (533, 300).
            ScreenManager.SpriteBatch.DrawString(ScreenManager.BigFont, "Connecting...", new Vector2(533, 300) - ScreenManager.BigFont.MeasureString("Connecting...") / 2, FCOptions.DarkBG ? Color.White : Color.Black);
            ScreenManager.SpriteBatch.End();
        }
    }
}
