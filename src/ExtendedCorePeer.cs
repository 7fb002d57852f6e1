/*
 * Extends the core peer with a filename search. CreateAndSendQuery sends an ExtendedQuery naming a
 * file. Each peer that receives it answers directly with an ExtendedResponse if that file exists
 * under its fixed data folder, and otherwise lets the base class flood the query onward. When a
 * response to one of our own queries arrives, it is raised through ResponseEvent to whatever has
 * subscribed. Both message types are marked serializable.
 */
using Sharp2p.Core;
using Sharp2p.Core.ControlMessage;
using Sharp2p.Core.DataMessage;
using System;
using System.IO;

namespace testExtendCore
{
    [Serializable]
    public class ExtendedQuery : Query
    {
        /// <summary>
        /// Name of the file to look up, relative to the receiving peer's data folder; a null or
        /// empty name never matches.
        /// </summary>
        public string Filename;

        public ExtendedQuery(string guid) : base(guid)
        {
        }
    }

    [Serializable]
    public class ExtendedResponse : QueryResponse
    {
        public bool FilenamePresent;

        public ExtendedResponse(string guid, string queryGuid) : base(guid, queryGuid)
        {
        }
    }

    public class ExtendedCorePeer : Peer
    {
        public ExtendedCorePeer(int controlPort, int dataPort) : base("localhost", controlPort, dataPort, false, null, 10)
        {
        }

        public override void OnQuery(Connection connection, P2PMessage message)
        {
            // Only ExtendedQuery instances get the file check; a plain Query or any other subclass
            // goes to the base handling below.
            if (message as ExtendedQuery != null)
            {
                // We got an extended query with filename, check if we have this file
                ExtendedQuery msg = message as ExtendedQuery;
                if (FileExistsInDataFolder(msg.Filename))
                {
                    // We have that file, so send back extended response
                    ExtendedResponse r = new ExtendedResponse(this.guid, message.MessageGuid);
                    r.queryGuid = msg.MessageGuid;
                    r.FilenamePresent = true;
                    connection.SendMessage(r);
                }
                else
                {
                    // We do not, so go to flood
                    base.OnQuery(connection, message);
                }

            }
            else
            {
                // Any other query goes to the base handling
                base.OnQuery(connection, message);
            }
        }

        private static bool FileExistsInDataFolder(string filename)
        {
            // A missing name is rejected before any path work is done.
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            try
            {
                string baseDir = Path.GetFullPath("C:\\data\\");
                string fullPath = Path.GetFullPath(Path.Combine(baseDir, filename));
                // Rejects names that resolve outside the data folder after full resolution; for
                // example "..\\x.txt" resolves to the folder's parent, so this returns false. The
                // comparison ignores case, as Windows paths do.
                if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                return File.Exists(fullPath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public delegate void ResponseEventHandler(ExtendedResponse response);
        public event ResponseEventHandler ResponseEvent;

        /// <summary>
        /// Responses that are not ExtendedResponse, or that arrive while no handler is subscribed,
        /// are dropped without notice.
        /// </summary>
        public override void OnMyQueryResponse(Connection connection, QueryResponse response)
        {
            // The answer to our own query goes to whoever listens
            if (ResponseEvent != null && response as ExtendedResponse != null)
            {
                ResponseEvent(response as ExtendedResponse);
            }
        }

        public void CreateAndSendQuery(string file)
        {
            ExtendedQuery q = new ExtendedQuery(this.guid);
            // Filename must be set before SendQuery sends the query.
            q.Filename = file;
            SendQuery(q);
        }
    }
}
