using System;
using IndieCity;

namespace NetworkStateManagement.IndieCity
{
    /// <summary>
    /// Adds the IndieCity component to the game and starts its session, drawing nothing. The
    /// screen stays until the session has started or ended, so the main menu waits for it. Where
    /// the component can't be created (its COM classes are not on the machine) the game goes on
    /// without it, and so without the store's leaderboards.
    /// </summary>
    internal class AddIndieCityComponentScreen : GameScreen
    {
        /// <summary>
        /// The store's ids and secret for this game; they are not part of these sources.
        /// </summary>
        private const string GAME_ID = "";
        private static readonly string SERVICE_ID = Guid.Empty.ToString();
        private const string SERVICE_SECRET = "";

        IndieCityComponent component;

        public override void LoadContent()
        {
            try
            {
                component = new IndieCityComponent(GAME_ID, SERVICE_ID, SERVICE_SECRET, true, true, ScreenManager.Game);
            }
            catch (Exception)
            {
                ExitScreen();
                return;
            }
            ScreenManager.Game.Components.Add(component);
            component.SessionEndDelegate = SessionEnded;
            component.RequestSessionStart(ExitScreen);
        }

        /// <summary>
        /// A game that has not been bought ends. Another ended session (no connection, the user's
        /// request...) takes the component out, so no score is posted to it.
        /// </summary>
        void SessionEnded(IndieCityComponent.SessionEndReason reason)
        {
            if (reason == IndieCityComponent.SessionEndReason.NO_LICENSE)
                ScreenManager.Game.Exit();
            ScreenManager.Game.Components.Remove(component);
            ExitScreen();
        }
    }
}
