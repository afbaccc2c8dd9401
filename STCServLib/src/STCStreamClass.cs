/*
 * Declares a COM class wrapper whose methods have no managed body. Because the class is ComImport,
 * creating it makes the runtime instantiate the COM object registered under its Guid, and each
 * extern call is forwarded to that object through the interfaces listed. ComSourceInterfaces names
 * the event source interface as a null-separated list ending in two nulls, which lets clients
 * connect to events through _ISTCStreamEvents_Event. Object parameters and results marked Struct
 * travel as VARIANTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{

    [ComImport, Guid("4B0C5740-E8A4-404C-AF15-B65BEA551EA9"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("STCServLib._ISTCStreamEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class STCStreamClass : ISTCStream, STCStream, _ISTCStreamEvents_Event, IObjectSafety
    {
        /// <summary>
        /// The DispId numbers 1 to 8 are what late-bound callers use, so they must match the type
        /// library. Read's result arrives as a VARIANT, so callers get a boxed object and must cast
        /// it to whatever type the server stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Read([In] uint size);

        /// <summary>
        /// The buffer goes across as a VARIANT, and the count comes back through an out parameter
        /// rather than a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Write([In, MarshalAs(UnmanagedType.Struct)] object buffer, out uint bytesWritten);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        public virtual extern void Close([In] bool graceful);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
        public virtual extern ushort OpenSocket();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        public virtual extern uint CloseSocket();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
        public virtual extern uint SetOperationMode([In] StreamMode_t mode);

        /// <summary>
        /// riid is passed by reference, and the result is an IDispatch pointer handed back through
        /// an out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
        public virtual extern void GetStreamController([In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvOut);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetRemoteInstanceID();

        /// <summary>
        /// Unlike the members above, the IObjectSafety pair carries no DispId attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
