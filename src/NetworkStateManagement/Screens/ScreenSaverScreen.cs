// Skeleton
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    internal class ScreenSaverScreen : GameScreen
    {
        public GameSettings Settings { get; private set; }
        public global::Influence.Flock GetFlock() { return null; }
    }
}
