// Stand-in for Sharp2p.Core: only the members that testExtendCore uses, working over TCP.
using Sharp2p.Core.ControlMessage;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace Sharp2p.Core
{
    [Serializable]
    public class P2PMessage
    {
        // The sender peer's guid, and a new id for each message
        public string guid;
        public string MessageGuid = Guid.NewGuid().ToString();

        public P2PMessage(string guid)
        {
            this.guid = guid;
        }
    }

    [Serializable]
    public class Resource
    {
        public string ResourceGuid;

        public Resource(string guid)
        {
            ResourceGuid = guid;
        }
    }

    /// <summary>
    /// One TCP stream; messages go on it one after another with BinaryFormatter.
    /// </summary>
    public class Connection
    {
        Peer peer;
        TcpClient client;

        public Connection(Peer peer, TcpClient client)
        {
            this.peer = peer;
            this.client = client;
        }

        public void SendMessage(P2PMessage message)
        {
            lock (this)
            {
                new BinaryFormatter().Serialize(client.GetStream(), message);
            }
        }

        // Hands each message that arrives to the peer, until the stream ends
        internal void StartReading()
        {
            Thread t = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        peer.NewMessage(this, new BinaryFormatter().Deserialize(client.GetStream()) as P2PMessage);
                    }
                }
                catch (Exception)
                {
                    lock (peer.controlConnections)
                    {
                        peer.controlConnections.Remove(this);
                    }
                    client.Close();
                }
            });
            t.IsBackground = true;
            t.Start();
        }
    }

    public class ConnectionManager
    {
        Peer peer;
        public int controlPort;
        public int dataPort;

        public ConnectionManager(Peer peer, int controlPort, int dataPort)
        {
            this.peer = peer;
            this.controlPort = controlPort;
            this.dataPort = dataPort;
        }

        internal void Listen(int port, bool control)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    Connection connection = new Connection(peer, listener.AcceptTcpClient());
                    if (control)
                    {
                        peer.OnInboundControlConnectionCreated(connection);
                    }
                    connection.StartReading();
                }
            });
            t.IsBackground = true;
            t.Start();
        }

        public Connection CreateNewControlConnection(string host, int port)
        {
            Connection connection = new Connection(peer, new TcpClient(host, port));
            lock (peer.controlConnections)
            {
                peer.controlConnections.Add(connection);
            }
            connection.StartReading();
            return connection;
        }

        public Connection CreateNewDataConnection(string host, int port)
        {
            Connection connection = new Connection(peer, new TcpClient(host, port));
            connection.StartReading();
            peer.OnOutboundDataConnectionCreated(connection);
            return connection;
        }
    }

    public class Peer
    {
        public string guid;
        public string host;
        public ConnectionManager manager;
        public List<Connection> controlConnections = new List<Connection>();
        // Query guid -> the connection it came in on; null for this peer's own queries
        Dictionary<string, Connection> queryOrigins = new Dictionary<string, Connection>();

        public Peer(string host, int controlPort, int dataPort, bool ssl, string guid, int maxpeerlist)
        {
            this.host = host;
            this.guid = guid ?? Guid.NewGuid().ToString();
            manager = new ConnectionManager(this, controlPort, dataPort);
        }

        public void StartListeners()
        {
            manager.Listen(manager.controlPort, true);
            manager.Listen(manager.dataPort, false);
        }

        public void SendQuery(Query query)
        {
            lock (queryOrigins)
            {
                queryOrigins[query.MessageGuid] = null;
            }
            SendToControlConnections(query, null);
        }

        void SendToControlConnections(P2PMessage message, Connection except)
        {
            Connection[] all;
            lock (controlConnections)
            {
                all = controlConnections.ToArray();
            }
            foreach (Connection c in all)
            {
                if (c != except)
                {
                    c.SendMessage(message);
                }
            }
        }

        public virtual void NewMessage(Connection connection, P2PMessage message)
        {
            QueryResponse response = message as QueryResponse;
            if (message as Query != null)
            {
                OnQuery(connection, message);
            }
            else if (response != null)
            {
                Connection origin;
                lock (queryOrigins)
                {
                    if (!queryOrigins.TryGetValue(response.queryGuid, out origin))
                    {
                        return;
                    }
                }
                if (origin == null)
                {
                    OnMyQueryResponse(connection, response);
                }
                else
                {
                    origin.SendMessage(response);
                }
            }
        }

        // Default flooding: a new query goes on to every other control connection
        public virtual void OnQuery(Connection connection, P2PMessage message)
        {
            lock (queryOrigins)
            {
                if (queryOrigins.ContainsKey(message.MessageGuid))
                {
                    return;
                }
                queryOrigins[message.MessageGuid] = connection;
            }
            SendToControlConnections(message, connection);
        }

        public virtual void OnMyQueryResponse(Connection connection, QueryResponse response)
        {
        }

        public virtual void OnInboundControlConnectionCreated(Connection connection)
        {
            lock (controlConnections)
            {
                controlConnections.Add(connection);
            }
        }

        public virtual void OnOutboundDataConnectionCreated(Connection connection)
        {
        }
    }
}
