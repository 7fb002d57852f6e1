// Stand-in for Sharp2p.Hybrid: a peer that floods queries only when it is a super node.
using Sharp2p.Core;

namespace Sharp2p.Hybrid
{
    public class HybridPeer : Peer
    {
        public HybridPeer(string host, int controlPort, int dataPort, bool ssl, string guid, int maxpeerlist) : base(host, controlPort, dataPort, ssl, guid, maxpeerlist)
        {
        }

        public void ConnectToPeer(string host, int port)
        {
            manager.CreateNewControlConnection(host, port);
        }

        public virtual bool isSuperNodeCapable()
        {
            return false;
        }

        public virtual bool isLeafNodePreferred()
        {
            return true;
        }

        // Only a super node floods the queries it gets
        public override void OnQuery(Connection connection, P2PMessage message)
        {
            if (isSuperNodeCapable() && !isLeafNodePreferred())
            {
                base.OnQuery(connection, message);
            }
        }
    }
}
