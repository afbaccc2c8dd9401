/*
 * Checks that each of the four event provider types in the STCServLib assembly advises its source
 * when a handler is added, and unadvises it again when disposed. A small connection-point source
 * records the cookies it has handed out. An empty list after Dispose therefore shows that every
 * cookie was given back. The provider types are found by name through reflection and built with
 * the source as their only constructor argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using STCServLib;
using Xunit;

namespace IntelSTC.Tests
{
    public class EventProviderTests
    {
        /// <summary>
        /// An event source that hands out a cookie for each sink advised and takes it back.
        /// </summary>
        private sealed class Source : IConnectionPointContainer, IConnectionPoint
        {
            /// <summary>
            /// Cookies still advised. Advise hands out Count + 1, so the first sink gets 1, and
            /// Unadvise removes the cookie by value.
            /// </summary>
            public readonly List<int> Advised = new List<int>();

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                // The container is its own single connection point for whatever interface is asked
                // for, so the provider advises this object directly.
                ppCP = this;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = Advised.Count + 1;
                Advised.Add(pdwCookie);
            }

            public void Unadvise(int dwCookie)
            {
                Advised.Remove(dwCookie);
            }

            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
            {
                throw new NotImplementedException();
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                throw new NotImplementedException();
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                throw new NotImplementedException();
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }

        [Fact]
        public void DisposingAProviderUnadvisesTheSinksStillAdvised()
        {
            foreach (string events in new[] { "_ISTCInviteAssistEvents", "_ISTCStreamQoSEvents", "_IServiceMonitorEvents", "_ISTCRegistrarEvents" })
            {
                // If the name matches no type, GetType returns null and CreateInstance throws, so
                // a missing provider shows up as an exception.
                Type type = typeof(STCInviteClass).Assembly.GetType("STCServLib." + events + "_EventProvider");
                Source source = new Source();
                IDisposable provider = (IDisposable)Activator.CreateInstance(type, source);
                // The handler plays no part in advising, so none is given.
                type.GetMethods().First(method => method.Name.StartsWith("add_")).Invoke(provider, new object[] { null });
                Assert.Single(source.Advised);

                provider.Dispose();
                Assert.Empty(source.Advised);
            }
        }
    }
}
