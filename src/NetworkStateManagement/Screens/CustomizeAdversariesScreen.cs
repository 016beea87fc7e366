// Skeleton
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    internal class CustomizeAdversariesScreen : MenuScreen
    {
        public CustomizeAdversariesScreen(GameSettings settings) : base("adversaries") { }
        public static void ApplyCustomizations(GameSettings settings) { }
    }
}
