/*
 * Parameterless event handler delegate, hidden from COM by ComVisible(false).
 */
using System.Runtime.InteropServices;

namespace STCServLib
{
    [ComVisible(false)]
    public delegate void _ISTCAuthenticationEvents_IsSingletonPresentEventHandler();
}
