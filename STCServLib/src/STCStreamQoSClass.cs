/*
 * Imports a COM coclass by GUID so that constructing it creates the registered object, with the
 * IObjectSafety calls forwarded to it as runtime externs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace STCServLib
{

    /// <summary>
    /// This coclass adds no members of its own beyond IObjectSafety, and its events arrive through
    /// _ISTCStreamQoSEvents.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("STCServLib._ISTCStreamQoSEvents\0\0"), Guid("2375BB71-6A2D-4BE7-BED7-4B7F39D599FC"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public partial class STCStreamQoSClass : ISTCStreamQoS, STCStreamQoS, _ISTCStreamQoSEvents_Event, IObjectSafety
    {
        /// <summary>
        /// Both outputs are option bit masks for the interface that riid names, and the supported
        /// mask bounds what SetInterfaceSafetyOptions may enable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetInterfaceSafetyOptions([In] ref Guid riid, out uint pdwSupportedOptions, out uint pdwEnabledOptions);

        /// <summary>
        /// Only bits set in dwOptionSetMask change, and they take their values from
        /// dwEnabledOptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetInterfaceSafetyOptions([In] ref Guid riid, [In] uint dwOptionSetMask, [In] uint dwEnabledOptions);
    }
}
