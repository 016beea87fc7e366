// Skeleton
namespace NetworkStateManagement.Screens
{
    class StaticSplashScreen : GameScreen
    {
        public StaticSplashScreen(string texture, bool first = false) { }
    }
}
