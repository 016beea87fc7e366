/*
 * Wraps one native server-list entry. Name and player counts are read through Peer on every
 * access. The five game-type fields are parsed once in the constructor and again only when
 * RefreshExtraData is called. Equality and hashing both use the native handle, so two wrappers of
 * the same entry compare equal.
 */
using System;

namespace NetworkStateManagement.GSNet
{
    class GSServer
    {
        internal _SBServer server;
        public string Name
        {
            get { return Peer.SBServerGetStringValueA(server, "hostname", ""); }
        }
        public uint UpdateTime
        {
            get { return server.updatetime; }
        }
        public int NumPlayers
        {
            get { return Peer.SBServerGetIntValueA(server, "numplayers", 1); }
        }

        public int MaxPlayers
        {
            get { return Peer.SBServerGetIntValueA(server, "maxplayers", 8); }
        }
        public int EgoCount { get; private set; }
        public bool TeamPlay { get; private set; }
        public bool Respawn { get; private set; }
        public int AILevel { get; private set; }
        public int NeutralCount { get; private set; }
        public GSServer(_SBServer server)
        {
            this.server = server;
            RefreshExtraData();
        }
        public void RefreshExtraData()
        {
            // Expects five '|'-separated fields: ego count, team play, respawn, AI level and
            // neutral count. Any bad number, bad bool or missing field resets all five to the
            // defaults. For example, '4|true|false|2' fails at the fifth field, and the values
            // already parsed are lost.
            string[] gameTypeSettings = Peer.SBServerGetStringValueA(server, "gametype", "-1|false|false|-1|-1").Split('|');
            try
            {
                EgoCount = int.Parse(gameTypeSettings[0]);
                TeamPlay = bool.Parse(gameTypeSettings[1]);
                Respawn = bool.Parse(gameTypeSettings[2]);
                AILevel = int.Parse(gameTypeSettings[3]);
                NeutralCount = int.Parse(gameTypeSettings[4]);
            }
            catch (Exception e)
            {
                EgoCount = -1;
                TeamPlay = false;
                Respawn = false;
                AILevel = -1;
                NeutralCount = -1;
            }
        }
        
        /// <summary>
        /// Equality compares the native server handles, as GetHashCode does. This throws on a
        /// null operand.
        /// </summary>
        public static bool operator ==(GSServer l, GSServer r)
        {
            return (_SBServer.getCPtr(l.server).Handle.Equals(_SBServer.getCPtr(r.server).Handle));
        }
        public static bool operator !=(GSServer l, GSServer r)
        {
            return (!_SBServer.getCPtr(l.server).Handle.Equals(_SBServer.getCPtr(r.server).Handle));
        }
        /// <summary>
        /// A null or non-GSServer argument falls through to reference equality, so Equals(null)
        /// returns false instead of throwing as == does.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GSServer))
            {
                return base.Equals(obj);
            }

            return this == (GSServer)obj;


        }
        public override int GetHashCode()
        {
            return _SBServer.getCPtr(server).Handle.GetHashCode();
        }
    }
}
