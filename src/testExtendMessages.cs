/*
 * Defines a query that asks for a resource by guid, and its matching response. CreateResponse
 * copies the query's MessageGuid into the response and adds the answering peer's host and both
 * ports, which testExtendPeer uses to open a data connection to the answerer.
 */
using Sharp2p.Core.ControlMessage;
using System;

namespace testExtendCore
{
    public class testExtendMessages
    {
    }

}
namespace testExtendCore
{
    [Serializable]
    public class testExtendedQuery : Sharp2p.Core.ControlMessage.Query
    {
        /// <summary>
        /// Compared against each local resource's ResourceGuid by the receiving peer.
        /// </summary>
        public string resourceGuid;
        public testExtendedQuery(string guid) : base(guid)
        {
        }

        public Sharp2p.Core.ControlMessage.QueryResponse CreateResponse(string peer, string hostname, int cPort, int dPort)
        {
            testExtendedQueryResponse r = new testExtendedQueryResponse(peer, this.MessageGuid);
            r.hostname = hostname;
            r.controlPort = cPort;
            r.dataPort = dPort;
            return r;
        }
    }

    [Serializable]
    public class testExtendedQueryResponse : Sharp2p.Core.ControlMessage.QueryResponse
    {

        public string hostname;
        public int controlPort;
        public int dataPort;
        public testExtendedQueryResponse(string guid, string queryguid) : base(guid, queryguid)
        {
        }
    }

}
