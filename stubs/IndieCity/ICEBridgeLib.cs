// Stand-in for IndieCity's ICEBridgeLib, a Windows COM library that opens a store's sign-in
// session: only the members IndieCityComponent uses, doing nothing. COM activation by class id
// does not exist on Linux, so the game never gets an instance.
using ICECoreLib;

namespace ICEBridgeLib
{
    public class CoBridge2
    {
        public void Initialise(string gameId) { }
        public void SetServiceCredentials(GameService service, ServiceId serviceId, string secret) { }
        public CoGameSession CreateDefaultGameSession() { return new CoGameSession(); }
        public CoUserStore UserStore { get { return new CoUserStore(); } }
    }
}
