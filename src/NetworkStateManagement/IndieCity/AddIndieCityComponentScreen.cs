// Skeleton
namespace NetworkStateManagement.IndieCity
{
    class AddIndieCityComponentScreen : GameScreen
    {
    }
}
