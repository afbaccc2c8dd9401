/*
 * Declares a creatable COM class wrapper whose extern methods the runtime forwards to the COM
 * object registered under its Guid, with string arguments marshaled as BSTRs. Clients subscribe to
 * its events through _ISTCWiFiDirectInteropEvents_Event, named in ComSourceInterfaces as a
 * double-null-terminated list. Identifiers for requests and queries come back as uint out
 * parameters, not return values, and one boolean setting has a get/set pair.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{

    [ComImport, ComSourceInterfaces("STCServLib._ISTCWiFiDirectInteropEvents\0\0"), ClassInterface(ClassInterfaceType.None), Guid("FAEC23FB-7217-48F9-8C52-ABE42680228A"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class STCWiFiDirectInteropClass : ISTCWiFiDirectInterop, STCWiFiDirectInterop, _ISTCWiFiDirectInteropEvents_Event, IObjectSafety
    {
        /// <summary>
        /// Both MAC arguments cross as BSTRs. The out requestHandle has the same uint type and name
        /// as the parameter AbandonConnectionRetention takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
        public virtual extern void RequestConnectionRetention([In, MarshalAs(UnmanagedType.BStr)] string localMAC, [In, MarshalAs(UnmanagedType.BStr)] string remoteMAC, [In] RetentionCause_t cause, out uint requestHandle);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        public virtual extern void AbandonConnectionRetention([In] uint requestHandle);

        /// <summary>
        /// queryTimeout and action are passed by value alongside the BSTR remote MAC, and the
        /// handle comes back through queryHandle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        public virtual extern void QueryServerConnectionProcessing([In, MarshalAs(UnmanagedType.BStr)] string remoteMAC, [In] uint queryTimeout, [In] ConnectTimeoutAction_t action, out uint queryHandle);

        /// <summary>
        /// GetWiFiDirectSubsystemDisabled and SetWiFiDirectSubsystemDisabled read and write the
        /// same named boolean setting on the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
        public virtual extern bool GetWiFiDirectSubsystemDisabled();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        public virtual extern void SetWiFiDirectSubsystemDisabled([In] bool disabled);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
