/*
 * Tests resource lookup along a line of three peers: an asker, a middle peer, and a holder of
 * res1. RecordingPeer logs each message that reaches NewMessage before the base handling, so a
 * test can count messages by type. A query for res1 should end in a DataRequest from the asker at
 * the holder. A query for an unknown guid should still reach the holder but bring no response and
 * no DataRequest.
 */
using Sharp2p.Core;
using Sharp2p.Core.DataMessage;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using testExtendCore;
using Xunit;

public class ResourceLookupTests
{
    // Records what reaches NewMessage, then hands it on
    class RecordingPeer : testExtendPeer
    {
        public List<P2PMessage> received = new List<P2PMessage>();

        /// <summary>
        /// The data port is the control port plus one, so Line spaces peers two ports apart to keep
        /// all six ports distinct.
        /// </summary>
        public RecordingPeer(int controlPort) : base("localhost", controlPort, controlPort + 1, false, null, 10)
        {
            StartListeners();
        }

        public override void NewMessage(Connection connection, P2PMessage message)
        {
            lock (received)
            {
                received.Add(message);
            }
            base.NewMessage(connection, message);
        }

        public List<T> Received<T>()
        {
            lock (received)
            {
                return received.OfType<T>().ToList();
            }
        }
    }

    // asker -> middle -> holder of res1, joined as Form1 joins p2 to p1
    static RecordingPeer[] Line(int port)
    {
        RecordingPeer[] peers = { new RecordingPeer(port), new RecordingPeer(port + 2), new RecordingPeer(port + 4) };
        peers[2].myResources.Add(new testExtendResource("res1", "cat"));
        // The middle peer joins the holder before the asker joins the middle peer.
        peers[1].manager.CreateNewControlConnection("localhost", port + 4);
        peers[0].manager.CreateNewControlConnection("localhost", port + 2);
        return peers;
    }

    static void Ask(testExtendPeer asker, string resourceGuid)
    {
        testExtendedQuery query = new testExtendedQuery(asker.guid);
        query.resourceGuid = resourceGuid;
        asker.SendQuery(query);
    }

    [Fact]
    public void HolderAnswersAndAskerSendsDataRequest()
    {
        RecordingPeer[] peers = Line(9100);
        Ask(peers[0], "res1");
        Assert.True(Form1Tests.WaitFor(() => peers[2].Received<DataRequest>().Count == 1));
        // A message's guid is its sender's, so this checks that the asker itself sent the request.
        Assert.Equal(peers[0].guid, peers[2].Received<DataRequest>()[0].guid);
    }

    [Fact]
    public void UnknownGuidIsFloodedButBringsNoDataConnection()
    {
        RecordingPeer[] peers = Line(9110);
        Ask(peers[0], "res9");
        Assert.True(Form1Tests.WaitFor(() => peers[2].Received<testExtendedQuery>().Count == 1));
        // Half a second gives any late response or DataRequest time to arrive before the test
        // checks that none did.
        Thread.Sleep(500);
        Assert.Empty(peers[0].Received<testExtendedQueryResponse>());
        Assert.Empty(peers[2].Received<DataRequest>());
    }
}
