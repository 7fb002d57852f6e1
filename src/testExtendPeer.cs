using Sharp2p.Core;
using Sharp2p.Core.ControlMessage;
using Sharp2p.Core.DataMessage;
using System.Collections.Generic;

namespace testExtendCore
{
    /// <summary>
    /// Peer that answers testExtendedQuery messages from its own resource list and opens a data
    /// connection when it gets a response.
    /// </summary>
    public class testExtendPeer : Peer
    {
        public testExtendPeer(string host, int controlPort, int dataPort, bool ssl, string guid, int maxpeerlist) : base(host, controlPort, dataPort, ssl, guid, maxpeerlist)
        {
        }

        public List<testExtendResource> myResources = new List<testExtendResource>();
        public override void OnMyQueryResponse(Connection connection, QueryResponse response)
        {
            // The cast gives null for any other response type, and then the hostname read below
            // throws.
            testExtendedQueryResponse extresponse = response as testExtendedQueryResponse;

            manager.CreateNewDataConnection(extresponse.hostname, extresponse.dataPort);
        }

        public override void NewMessage(Connection connection, P2PMessage message)
        {
            // DataPackage is payload and is kept out of the base control-message handling; every
            // other message goes to the base class.
            if(message as DataPackage != null)
            {
                DataPackage dpackage = message as DataPackage;
                string res = dpackage.Res;
                // This is not a control message but our payload.
            }
            else
            {
                base.NewMessage(connection, message);
            }
        }

        public override void OnOutboundDataConnectionCreated(Connection connection)
        {
            // And we have a new data connection
            DataRequest req = new DataRequest(guid);

            connection.SendMessage(req);
        }

        public override void OnQuery(Connection connection, P2PMessage message)
        {
            // Any query that is not a testExtendedQuery goes to the base handling.
            if(message as testExtendedQuery != null)
            {
                testExtendedQuery msg = message as testExtendedQuery;
                //This is an extended Query, so we need to check if we know about this File/Name/GUID
                bool found = false;
                foreach(testExtendResource res in myResources)
                {
                    // A match compares only the resource guid, so resource values are never looked
                    // at.
                    if (res.ResourceGuid == msg.resourceGuid)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    // We have a match!!
                    Sharp2p.Core.ControlMessage.QueryResponse response = msg.CreateResponse(guid, host, manager.controlPort, manager.dataPort);
                    connection.SendMessage(response);
                }
                else
                {
                    // With no matching resource, the base class handles the query, as with default
                    // flooding.
                    base.OnQuery(connection, message);
                    // do the default flooding
                }
            }
            else
            {
                base.OnQuery(connection, message);
            }
        }
    }
}
