/*
 * Confirmation popup that, when yes is chosen, resets the player's saved options to their starting
 * values and then closes itself. The no choice and all drawing come from ConfirmExitScreen.
 */
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Asks the user to confirm clearing all data from the current save slot.
    /// </summary>
    internal class ConfirmClearSaveScreen : ConfirmExitScreen
    {
        public ConfirmClearSaveScreen()
        {
            prompt = "Are you sure you want to clear all the data from this save slot?";
        }

        /// <summary>
        /// Replaces the base exit action. It clears the name, colour, insignia, seen-flags, timer
        /// and every win, loss and overtake count, then closes only this popup instead of the game.
        /// </summary>
        protected override void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            FCOptions.HasSeenOvertake = false;
            FCOptions.HasSeenVanquish = false;
            FCOptions.Name = "";
            FCOptions.PlayerColor = global::Influence.Flock.baseColor;
            FCOptions.PlayerInsignia = 0;
            FCOptions.ResetTime();
            FCOptions.BoidsOvertaken = 0;
            FCOptions.BoidsWon = 0;
            FCOptions.MultiWins = 0;
            FCOptions.MultiLosses = 0;
            FCOptions.SingleWins = 0;
            FCOptions.SingleLosses = 0;
            ExitScreen();
        }
    }
}
