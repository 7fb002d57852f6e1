// Stand-in for Sharp2p.Core.ControlMessage and Sharp2p.Core.DataMessage: the messages testExtendCore uses.
using Sharp2p.Core;
using System;

namespace Sharp2p.Core.ControlMessage
{
    [Serializable]
    public class Query : P2PMessage
    {
        public Query(string guid) : base(guid)
        {
        }
    }

    [Serializable]
    public class QueryResponse : P2PMessage
    {
        // MessageGuid of the query that this answers
        public string queryGuid;

        public QueryResponse(string guid, string queryGuid) : base(guid)
        {
            this.queryGuid = queryGuid;
        }
    }
}

namespace Sharp2p.Core.DataMessage
{
    [Serializable]
    public class DataRequest : P2PMessage
    {
        public DataRequest(string guid) : base(guid)
        {
        }
    }

    [Serializable]
    public class DataPackage : P2PMessage
    {
        public string Res;

        public DataPackage(string guid) : base(guid)
        {
        }
    }
}
