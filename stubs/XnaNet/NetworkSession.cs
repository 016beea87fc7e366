// Stand-in for XNA 4's Microsoft.Xna.Framework.Net (NetworkSessionState, NetworkSession), which
// MonoGame does not have: only the members this game calls.
namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionState { Creating, Lobby, Playing, Ended }

    public class NetworkSession
    {
        public NetworkSessionState SessionState { get; protected set; }

        public virtual void Update() { }
    }
}
