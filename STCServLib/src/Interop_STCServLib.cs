/*
 * Declares the managed side of a COM type library so .NET code can call a native component: one
 * creatable class that returns XML dumps, interfaces for enumerating and editing service entities,
 * a data stream, a monitor for logging and update transactions, and a WiFi Direct retention
 * interface, plus the enums they pass. Every method is an extern InternalCall, so each call goes
 * through the runtime's COM marshalling. No method sets PreserveSig, so a failing HRESULT surfaces
 * as an exception rather than a return value. Several methods return uint values that other
 * methods take back as subscription IDs, transaction IDs or handles.
 */
namespace STCServLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this Guid makes `new STCDebugDumpClass()` create the native object by CLSID,
    /// and FCanCreate marks it as creatable. Because ClassInterfaceType.None generates no class
    /// interface, callers reach the members through the interfaces the class implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("4462AF8C-5B32-45E0-9AD6-A10745C6C943")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ComImportAttribute()]
    public class STCDebugDumpClass : ISTCDebugDump, STCDebugDump {
        
        /// <summary>
        /// The dump is returned through an out BSTR that the marshaller copies into a managed
        /// string and frees. The DispIds must match the type library's dispatch IDs, or late-bound
        /// calls will reach the wrong member.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void DumpRemoteSessions([Out()] [MarshalAs(UnmanagedType.BStr)] out string dumpXML);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void DumpSessionRouter([Out()] [MarshalAs(UnmanagedType.BStr)] out string dumpXML);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void DumpDevices([Out()] [MarshalAs(UnmanagedType.BStr)] out string dumpXML);
        
        /// <summary>
        /// This is the only dump that takes an input: a section name sent as a BSTR, with the XML
        /// for that section coming back the same way as the other dumps.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void DumpSection([In()] [MarshalAs(UnmanagedType.BStr)] string section, [Out()] [MarshalAs(UnmanagedType.BStr)] out string dumpXML);
    }

    /// <summary>
    /// InterfaceIsIUnknown makes this a vtable-only interface with no IDispatch. Slots are assigned
    /// in declaration order after the three IUnknown methods, so reordering or inserting members
    /// would call the wrong native functions. The members follow the standard COM enumerator
    /// pattern: Next, Skip, Reset, Clone.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("2B7F43BA-6457-4463-9D27-F90B2345E7FB")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FNonExtensible)]
    public interface IServiceEntityEnum {
        
        /// <summary>
        /// In the standard enumerator pattern, celt is the number of items requested and
        /// pceltFetched is set to how many were actually returned. A count below celt means the
        /// sequence has ended.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Next(uint celt, [MarshalAs(UnmanagedType.Interface)] ref ServiceEntity rgelt, ref uint pceltFetched);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Skip(uint celt);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Reset();
        
        /// <summary>
        /// The new enumerator comes back through the ref parameter, and its position is independent
        /// of this one.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Clone([MarshalAs(UnmanagedType.Interface)] ref IServiceEntityEnum ppenum);
    }

    /// <summary>
    /// FDual exposes the members both through the vtable and through IDispatch by DispId, so the
    /// declaration order and the DispIds must both stay as they are.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("50CD8D5F-804C-4ECB-8524-569BA3CDAAA0")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IServiceEntity {
        
        /// <summary>
        /// The returned ID is the value to pass to Unsubscribe later.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        uint Subscribe();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void Unsubscribe([In()] uint subscriptionID);
        
        /// <summary>
        /// The child is looked up by a string path relative to this entity and returned as another
        /// ServiceEntity.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5)]
        ServiceEntity GetChild([In()] [MarshalAs(UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// UnmanagedType.Struct marshals the return as a VARIANT, so the managed type of the object
        /// depends on the VARIANT type the native side fills in.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(6)]
        object GetProperty([In()] [MarshalAs(UnmanagedType.BStr)] string prop);
        
        /// <summary>
        /// The value is sent as a VARIANT. The transactionID parameter has the same uint type that
        /// IServiceMonitor.BeginUpdate returns.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void SetProperty([In()] [MarshalAs(UnmanagedType.BStr)] string prop, [In()] [MarshalAs(UnmanagedType.Struct)] object value, [In()] uint transactionID);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void InvokeVerb([In()] [MarshalAs(UnmanagedType.BStr)] string verb, [In()] [MarshalAs(UnmanagedType.Struct)] object parameters);
        
        /// <summary>
        /// The interpretation tells the native side whether propName is a single name or a mask.
        /// The returned ID is meant for UnsubscribeProperty, not for Unsubscribe.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(9)]
        uint SubscribeProperty([In()] [MarshalAs(UnmanagedType.BStr)] string propName, [In()] PropertyNameInterpretation_t interpretation);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void UnsubscribeProperty([In()] uint subscriptionID);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("E23CF9CB-C83A-44CA-B8EC-AFFF0BC0DA6B")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface ISTCStream {
        
        /// <summary>
        /// Size is the requested amount. The data comes back inside a VARIANT, so callers must
        /// check its runtime type before using it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1)]
        object Read([In()] uint size);
        
        /// <summary>
        /// The buffer is passed as a VARIANT, and bytesWritten reports how much was accepted, which
        /// may be less than the buffer held.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Write([In()] [MarshalAs(UnmanagedType.Struct)] object buffer, out uint bytesWritten);
        
        /// <summary>
        /// A bool in a COM interface is marshalled by default as a VARIANT_BOOL, a 2-byte value
        /// where true is -1.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Close([In()] bool graceful);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(4)]
        ushort OpenSocket();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(5)]
        uint CloseSocket();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(6)]
        uint SetOperationMode([In()] StreamMode_t mode);
        
        /// <summary>
        /// The riid is passed by reference, in the same style as QueryInterface. The result is
        /// marshalled as an IDispatch pointer and handed back as a plain object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void GetStreamController([In()] ref Guid riid, [Out()] [MarshalAs(UnmanagedType.IDispatch)] out object ppvOut);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(8)]
        object GetRemoteInstanceID();
    }
    
    /// <summary>
    /// All the enums below cross the interop boundary as plain integers, so their explicit values
    /// must match the native definitions. Renumbering a member silently changes its meaning on the
    /// other side.
    /// </summary>
    public enum InviteStatus_t {
        
        UnknownStatus = 0,
        
        CallbackTest = 1,
        
        LocalGadgetNotRegistered = 2,
        
        AttemptingRemoteConnection = 3,
        
        FailedRemoteConnection = 4,
        
        WaitingForGadgetResponse = 5,
        
        WaitingForConnectBack = 6,
        
        RemoteGadgetNotInstalled = 7,
        
        RemoteGadgetLaunchFailure = 8,
        
        RemoteIgnored = 9,
        
        InviteTimedOut = 10,
        
        InviteCancelled = 11,
        
        InviteAccepted = 12,
        
        InviteRejected = 13,
        
        GroupInviteComplete = 14,
    }

    public enum LocalUserState_t {
        
        AcceptingInvitation = 0,
        
        Idle = 1,
        
        DoNotDisturb = 2,
    }

    public enum LevelType_t {
        
        Trace = 0,
        
        Debug = 1,
        
        Informational = 2,
        
        Warning = 3,
        
        Error = 4,
        
        Fatal = 5,
    }

    /// <summary>
    /// These are the values read and written by IServiceMonitor.GetLogSeverity and SetLogSeverity.
    /// </summary>
    public enum LogSeverity_t {
        
        LogSeverityDebugCallWrapper = 0,
        
        LogSeverityDebugDefault = 1,
        
        LogSeverityDebugInfo = 2,
        
        LogSeverityDebugWarning = 3,
        
        LogSeverityDebugError = 4,
        
        LogSeverityDebugCritical = 5,
        
        LogSeverityDebugException = 6,
        
        LogSeverityDebugPanic = 7,
    }

    public enum IdentifierType_t {
        
        SessionIDType = 0,
        
        UserIDType = 1,
        
        DeviceIDType = 2,
    }

    public enum InviteProperty_t {
        
        ipApplicationName = 0,
        
        ipUserName = 1,
        
        ipUserFriendlyName = 2,
        
        ipUserAvatar = 3,
        
        ipAcceptInviteQueryText = 4,
        
        ipApplicationActionText = 5,
        
        ipApplicationAvatar = 6,
    }

    public enum InviteResponse_t {
        
        AcceptInvitation = 0,
        
        RejectInvitation = 1,
        
        TimedOutInvitation = 2,
        
        HandOffToOtherInstance = 3,
    }

    /// <summary>
    /// Only 1 and 3 are defined. Any other integer cast to this type still compiles but has no
    /// named meaning.
    /// </summary>
    public enum InviteRules_t {
        
        AcceptOne = 1,
        
        AcceptMany = 3,
    }

    public enum STCCloudAuthorizationReason_t {
        
        StcFailed = 0,
        
        StcUserAuthenticationRequired = 1,
        
        StcUserReauthenticationRequired = 2,
        
        StcUserRegistrationRequired = 3,
        
        StcDeviceRegistrationRequired = 4,
        
        StcApplicationRegistrationRequired = 5,
        
        StcSessionCertificateRequired = 6,
        
        StcCloudServiceConnectionRequired = 7,
        
        StcProgressExistingCloudAuthorization = 8,
        
        StcProgressUserRegistration = 9,
        
        StcProgressDeviceRegistration = 10,
        
        StcProgressApplicationRegistration = 11,
        
        StcProgressCreateSessionCertificate = 12,
        
        StcProgressAuthorizationCompleted = 13,
        
        StcProgressApplicationRegistrationCompleted = 14,
        
        StcErrorAuthorizationProcessExpired = 15,
        
        StcInvalidApiId = 16,
        
        StcInvalidApiKey = 17,
    }

    public enum PairingRequestType_t {
        
        ExtendedType = 0,
        
        JustWorks = 1,
        
        Pushbutton = 2,
        
        VisualPairing = 3,
        
        NumericCompare = 4,
        
        PINCodeEntry = 5,
        
        PasswordEntry = 6,
        
        PasswordEntryHash = 7,
        
        NFCBump = 8,
        
        BarCode = 9,
        
        QRCode = 10,
        
        VoiceRecognition = 11,
        
        FingerprintScan = 12,
        
        FacialRecognition = 13,
        
        SignatureRecognition = 14,
        
        RetinalScan = 15,
        
        DNARecognition = 16,
    }

    public enum PairingResponse_t {
        
        AcceptPairingRequest = 0,
        
        RejectPairingRequest = 1,
    }

    public enum PairingResult_t {
        
        PairingOperationCompleteTrusted = 0,
        
        PairingOperationCompleteUntrusted = 1,
        
        PairingDenied = 2,
        
        PairingCancelled = 3,
        
        PairingTimedOut = 4,
        
        PairingValidPath = 5,
        
        PairingInvalidPath = 6,
        
        PairingLocalEntityAmbiguous = 7,
        
        PairingEntityNotFound = 8,
        
        PairingTrustNotPresent = 9,
        
        PairingRemovalNotSupported = 10,
        
        PairingBlocked = 11,
        
        PairingUnblocked = 12,
        
        PairingBlockingNotSupported = 13,
        
        PairingTrustUnknown = 14,
    }

    /// <summary>
    /// This is passed to IServiceEntity.SubscribeProperty to select how its propName argument is
    /// read.
    /// </summary>
    public enum PropertyNameInterpretation_t {
        
        PropertyName = 0,
        
        PropertyNameMask = 1,
    }

    public enum PairingBlockOperation_t {
        
        BlockRequests = 0,
        
        UnblockRequests = 1,
    }

    /// <summary>
    /// The abandon values are 0x1000 combined with a base cause. For example, 4096 | 1 = 4097 gives
    /// DeviceConnectionAutoAbandon, and 4096 | 2 = 4098 gives WiDiConnectionAutoAbandon. The
    /// combined values must stay in step with the base values.
    /// </summary>
    public enum RetentionCause_t {
        
        DeviceConnection = 1,
        
        WiDiConnection = 2,
        
        RetentionAutoAbandon = 4096,
        
        DeviceConnectionAutoAbandon = 4097,
        
        WiDiConnectionAutoAbandon = 4098,
    }

    [ComImportAttribute()]
    [GuidAttribute("8016A3E6-D9C5-4A60-BEFC-08CC653CCC9F")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IServiceMonitor {
        
        /// <summary>
        /// The search starts from a base entity given as the first argument, unlike
        /// IServiceEntity.GetChild, which searches from the entity it is called on. The @ prefix is
        /// needed only because "base" is a C# keyword.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        ServiceEntity FindChild([In()] [MarshalAs(UnmanagedType.Interface)] ServiceEntity @base, [In()] [MarshalAs(UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// BeginUpdate returns a transaction ID. EndUpdate takes that ID back with a flag that
        /// decides whether the changes are committed or dropped.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        uint BeginUpdate();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void EndUpdate([In()] uint transactionID, [In()] bool commitChanges);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(5)]
        LogSeverity_t GetLogSeverity();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void SetLogSeverity([In()] LogSeverity_t logSeverity);
        
        /// <summary>
        /// The logging classes are read and written as a single BSTR, in a format the native side
        /// defines.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(7)]
        string GetLoggingClasses();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void SetLoggingClasses([In()] [MarshalAs(UnmanagedType.BStr)] string classes);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(9)]
        bool IsLogEnabled();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void EnableLog([In()] bool enabled);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void WriteConsole([In()] [MarshalAs(UnmanagedType.BStr)] string consoleLine);
        
        /// <summary>
        /// This sends a command to a service identified by both its name and an integer cookie.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void WriteService([In()] [MarshalAs(UnmanagedType.BStr)] string serviceName, [In()] int serviceCookie, [In()] [MarshalAs(UnmanagedType.BStr)] string command);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("48BED1DC-7F1A-4B76-A553-6E274542AD40")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface ISTCWiFiDirectInterop {
        
        /// <summary>
        /// The out handle is the value to pass to AbandonConnectionRetention. Both MAC addresses
        /// are passed as strings.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void RequestConnectionRetention([In()] [MarshalAs(UnmanagedType.BStr)] string localMAC, [In()] [MarshalAs(UnmanagedType.BStr)] string remoteMAC, [In()] RetentionCause_t cause, out uint requestHandle);
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void AbandonConnectionRetention([In()] uint requestHandle);
        
        /// <summary>
        /// The queryTimeout and the ConnectTimeoutAction_t are passed through unchanged. A handle
        /// for the query comes back through queryHandle.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void QueryServerConnectionProcessing([In()] [MarshalAs(UnmanagedType.BStr)] string remoteMAC, [In()] uint queryTimeout, [In()] ConnectTimeoutAction_t action, out uint queryHandle);
        
        /// <summary>
        /// This getter and SetWiFiDirectSubsystemDisabled form a read/write pair over the same
        /// flag, and both use VARIANT_BOOL marshalling.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(4)]
        bool GetWiFiDirectSubsystemDisabled();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void SetWiFiDirectSubsystemDisabled([In()] bool disabled);
    }
}
