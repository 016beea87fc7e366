/*
 * Lists the four transition and visibility states a screen can be in.
 */
namespace NetworkStateManagement
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
