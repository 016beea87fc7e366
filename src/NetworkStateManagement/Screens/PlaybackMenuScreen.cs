// Skeleton
namespace NetworkStateManagement.Screens
{
    internal class PlaybackMenuScreen : MenuScreen
    {
        public PlaybackMenuScreen() : base("songs") { }
    }
}
