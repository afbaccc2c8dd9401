/*
 * Declares a creatable COM class wrapper for a service monitor, with events exposed through
 * _IServiceMonitorEvents_Event. The runtime forwards each extern call to the registered COM
 * object. It locates entities relative to a base ServiceEntity and brackets changes between
 * BeginUpdate and EndUpdate using a uint transaction ID. It also reads and sets logging controls
 * and writes console and service text, with strings crossing as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{

    [ComImport, Guid("398DBCE6-453D-4815-BE51-A9A1C92D1489"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("STCServLib._IServiceMonitorEvents\0\0")]
    public partial class ServiceMonitorClass : IServiceMonitor, ServiceMonitor, _IServiceMonitorEvents_Event, IObjectSafety
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ServiceEntity FindChild([In, MarshalAs(UnmanagedType.Interface)] ServiceEntity @base, [In, MarshalAs(UnmanagedType.BStr)] string path);

        /// <summary>
        /// BeginUpdate returns a uint, and EndUpdate takes a transactionID of that type together
        /// with a commitChanges flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        public virtual extern uint BeginUpdate();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
        public virtual extern void EndUpdate([In] uint transactionID, [In] bool commitChanges);

        /// <summary>
        /// Logging settings come in get/set pairs: severity as the LogSeverity_t enum, classes as
        /// one BSTR string, and enablement as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        public virtual extern LogSeverity_t GetLogSeverity();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
        public virtual extern void SetLogSeverity([In] LogSeverity_t logSeverity);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLoggingClasses();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        public virtual extern void SetLoggingClasses([In, MarshalAs(UnmanagedType.BStr)] string classes);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        public virtual extern bool IsLogEnabled();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        public virtual extern void EnableLog([In] bool enabled);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        public virtual extern void WriteConsole([In, MarshalAs(UnmanagedType.BStr)] string consoleLine);

        /// <summary>
        /// The cookie is a signed int, unlike the uint identifiers used elsewhere, and all three
        /// arguments are passed by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
        public virtual extern void WriteService([In, MarshalAs(UnmanagedType.BStr)] string serviceName, [In] int serviceCookie, [In, MarshalAs(UnmanagedType.BStr)] string command);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
