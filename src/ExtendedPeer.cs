/*
 * Runs as a hybrid peer that always reports itself supernode capable and never prefers leaf
 * status. It sends a fresh ExtendedQuery from its own guid each time another peer opens a control
 * connection to it.
 */
using Sharp2p.Core;
using Sharp2p.Core.ControlMessage;
using Sharp2p.Core.DataMessage;
using Sharp2p.Hybrid;

namespace testExtendCore
{
    public class ExtendedPeer : HybridPeer
    {
        public ExtendedPeer(int controlPort, int dataPort) : base("localhost", controlPort, dataPort, false, null, 10)
        {
        }

        public override void OnInboundControlConnectionCreated(Connection connection)
        {
            base.OnInboundControlConnectionCreated(connection);
            // The query's Filename is left unset.
            ExtendedQuery query = new ExtendedQuery(guid);
            SendQuery(query);
            // We sent a control and we have new new connection, send ExtendedQuery!
        }

        public override bool isSuperNodeCapable()
        {
            return true;
        }

        public override bool isLeafNodePreferred()
        {
            return false;
        }
    }
}
