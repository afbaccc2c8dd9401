/*
 * Declares a creatable COM class wrapper for a service entity, whose extern methods the runtime
 * forwards to the COM object registered under its Guid. GetChild returns another ServiceEntity
 * interface for a path string, so lookups can be chained from one entity to the next. Whole-entity
 * and per-property subscriptions each return a uint identifier, which the matching unsubscribe
 * method takes back. Property values and verb parameters cross as VARIANTs, and names cross as
 * BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{

    /// <summary>
    /// Unlike the stream, Wi-Fi Direct and monitor classes, this class is not partial and lists no
    /// ComSourceInterfaces, so it declares no event source interface.
    /// </summary>
    [ComImport, Guid("A0610901-1E97-44CA-8503-76ECB67C3FE5"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ServiceEntityClass : IServiceEntity, ServiceEntity, IObjectSafety
    {
        /// <summary>
        /// DispIds here start at 3, and late-bound callers depend on these exact numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        public virtual extern uint Subscribe();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
        public virtual extern void Unsubscribe([In] uint subscriptionID);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ServiceEntity GetChild([In, MarshalAs(UnmanagedType.BStr)] string path);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In, MarshalAs(UnmanagedType.BStr)] string prop);

        /// <summary>
        /// The transactionID has the same uint type as the value ServiceMonitorClass.BeginUpdate
        /// returns and EndUpdate takes. The value itself is passed as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
        public virtual extern void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string prop, [In, MarshalAs(UnmanagedType.Struct)] object value, [In] uint transactionID);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        public virtual extern void InvokeVerb([In, MarshalAs(UnmanagedType.BStr)] string verb, [In, MarshalAs(UnmanagedType.Struct)] object parameters);

        /// <summary>
        /// SubscribeProperty and Subscribe both return a uint, but each is paired by name with its
        /// own unsubscribe method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        public virtual extern uint SubscribeProperty([In, MarshalAs(UnmanagedType.BStr)] string propName, [In] PropertyNameInterpretation_t interpretation);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        public virtual extern void UnsubscribeProperty([In] uint subscriptionID);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
