namespace STCServLib {
    /// <summary>
    /// Marking these delegates ComVisible(false) keeps them out of COM type export. Each one
    /// mirrors a method of a dispinterface below, parameter for parameter; this one matches the
    /// parameterless ReadReady with DispId 1 on _ISTCStreamEvents.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCStreamEvents_ReadReadyEventHandler();
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCStreamEvents_WriteReadyEventHandler();
    
    /// <summary>
    /// This matches Closed, DispId 3, on _ISTCStreamEvents. Keeping the parameter type identical
    /// lets the CloseReason_t value reach a handler unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCStreamEvents_ClosedEventHandler([System.Runtime.InteropServices.InAttribute()] CloseReason_t reason);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCStreamEvents_StateChangeEventHandler([System.Runtime.InteropServices.InAttribute()] StreamState_t state);
    
    /// <summary>
    /// Both the prior and the new ServiceState_t are passed, so a handler can react to a specific
    /// transition without keeping its own copy of the last state.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCServiceEvents_StateChangedEventHandler([System.Runtime.InteropServices.InAttribute()] ServiceState_t priorState, [System.Runtime.InteropServices.InAttribute()] ServiceState_t newState);
    
    /// <summary>
    /// The uint handle comes with the InviteStatus_t, so one handler serving several invites can
    /// tell which one the status refers to.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCGadgetEvents_InviteStatusChangeEventHandler([System.Runtime.InteropServices.InAttribute()] uint inviteHandle, [System.Runtime.InteropServices.InAttribute()] InviteStatus_t status);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCInviteAssistEvents_IsSingletonPresentEventHandler();

    /// <summary>
    /// Every member's integer value is set explicitly, running from 0 to 17 with no gaps, because
    /// the number rather than the name is what crosses the COM boundary. Renumbering or reordering
    /// members would change the meaning of every value received. Casting an integer outside 0 to 17
    /// to this enum still succeeds in C# and yields an unnamed value, so a switch over it needs a
    /// default branch.
    /// </summary>
    public enum __MIDL___MIDL_itf_STCServ_0000_0000_0001 {
        
        /// <summary>
        /// Zero is also the default for any field, array slot or local of this enum type, so a
        /// variable that was never assigned reads as StcFailed.
        /// </summary>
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
    
    /// <summary>
    /// This matches ConnectionRetentionChanged, DispId 1, on _ISTCWiFiDirectInteropEvents, taking
    /// the same uint handle and ConnectionRetentionStatus_t in the same order.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCWiFiDirectInteropEvents_ConnectionRetentionChangedEventHandler([System.Runtime.InteropServices.InAttribute()] uint requestHandle, [System.Runtime.InteropServices.InAttribute()] ConnectionRetentionStatus_t status);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _ISTCWiFiDirectInteropEvents_QueryConnectionProcessingCompleteEventHandler([System.Runtime.InteropServices.InAttribute()] uint queryHandle, [System.Runtime.InteropServices.InAttribute()] ConnectionProcessingResult_t result);
    
    /// <summary>
    /// ComImport with this GUID binds the interface to an existing COM interface id, which must
    /// match exactly or a source looking for it will not find the sink. InterfaceType 2 is
    /// ComInterfaceType.InterfaceIsIDispatch, so calls arrive through IDispatch::Invoke by dispatch
    /// id rather than by vtable order. TypeLibType 4096 is the FDispatchable flag.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("E35099C6-13D7-4A5C-8582-257F7FE2ADA9")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _ISTCStreamEvents {
        
        /// <summary>
        /// IDispatch::Invoke selects the method by its DispId, so these numbers must stay as they
        /// are; swapping two would send one event to the other's handler. InternalCall means the
        /// runtime supplies the body, so no C# implementation goes here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ReadReady();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void WriteReady();
        
        /// <summary>
        /// The enum is passed as its integer value, so the mapping fixed in CloseReason_t decides
        /// which reason a handler sees.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Closed([System.Runtime.InteropServices.InAttribute()] CloseReason_t reason);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StateChange([System.Runtime.InteropServices.InAttribute()] StreamState_t state);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("A359371B-C74B-4BE9-A999-E042BECE980A")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _ISTCInviteEvents {
        
        /// <summary>
        /// remoteSessionGUID is marshaled from a BSTR into a .NET string, and stream arrives as a
        /// COM interface pointer wrapped in the STCStream type. Both are marked In, so they flow
        /// only toward the sink.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InviteComplete([System.Runtime.InteropServices.InAttribute()] uint inviteHandle, [System.Runtime.InteropServices.InAttribute()] InviteStatus_t status, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string remoteSessionGUID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] STCStream stream);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("46718AEF-F518-4956-AD9E-E4C89EAB098D")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _ISTCStreamQoSEvents {
        
        /// <summary>
        /// UnmanagedType.Struct maps the object parameter to a VARIANT, so its runtime type is not
        /// fixed by this signature, and a handler must check it before casting.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void QualityException([System.Runtime.InteropServices.InAttribute()] StreamQoSException_t exceptionType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object parameters);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("9E0D2EB8-9805-4E43-A180-C05995CFBF97")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _ISTCServiceEvents {
        
        /// <summary>
        /// Under the same GUID-and-DispId rules as the other interfaces, StateChanged keeps DispId
        /// 1 and Notify DispId 2; the StateChanged delegate above relies on this parameter order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void StateChanged([System.Runtime.InteropServices.InAttribute()] ServiceState_t priorState, [System.Runtime.InteropServices.InAttribute()] ServiceState_t newState);
        
        /// <summary>
        /// Both strings arrive as BSTRs converted to .NET strings. stateXML is plain text at this
        /// point, and nothing in this signature parses or validates it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Notify([System.Runtime.InteropServices.InAttribute()] EventType_t type, [System.Runtime.InteropServices.InAttribute()] LevelType_t level, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string subsystemIdentifier, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string stateXML);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("00F2BB76-603E-448D-8FDC-D09AC5DD9960")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _ISTCWiFiDirectInteropEvents {
        
        /// <summary>
        /// The uint handle comes first and the status second, in the same order as the
        /// ConnectionRetentionChanged delegate, so a handler forwarded from this method gets its
        /// arguments unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ConnectionRetentionChanged([System.Runtime.InteropServices.InAttribute()] uint requestHandle, [System.Runtime.InteropServices.InAttribute()] ConnectionRetentionStatus_t status);
        
        /// <summary>
        /// This matches the QueryConnectionProcessingComplete delegate. DispId 2 must stay distinct
        /// from DispId 1 above, or Invoke could not tell the two events apart.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void QueryConnectionProcessingComplete([System.Runtime.InteropServices.InAttribute()] uint queryHandle, [System.Runtime.InteropServices.InAttribute()] ConnectionProcessingResult_t result);
    }
}
