// Skeleton
namespace NetworkStateManagement.Screens
{
    internal class SongMenuEntry : MenuEntry
    {
        public SongMenuEntry(string text) : base(text) { }
    }
}
