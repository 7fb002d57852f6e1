/*
 * A resource identified by the guid passed to the base class, with one extra string value.
 */
using Sharp2p.Core;
using System;

namespace testExtendCore
{
    [Serializable]
    public class testExtendResource : Resource
    {
        public string value;
        public testExtendResource(string guid, string val) : base(guid)
        {
            this.value = val;
        }
    }
}
