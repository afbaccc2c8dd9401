/*
 * One string per application domain: a prefix and a GUID generated once.
 */
using System;

namespace Intel.STC.Utils
{
    public sealed class STCNonce
    {
        public static readonly string Value = "CLR/" + Guid.NewGuid().ToString();
    }
}
