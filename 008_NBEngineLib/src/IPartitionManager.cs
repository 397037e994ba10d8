/*
 * Declares the dual COM interface for a native partition manager. It is initialized and
 * uninitialized, queried for properties and collections, asked whether a partition can be created,
 * told to create or delete one on drive items, and told to commit. The create, delete and commit
 * steps each report a DRIVE_RESULT. Create and CanCreate take the same three arguments, a job-data
 * object and a source and a target drive item, so one set of objects can be checked first and then
 * used. Interface arguments cross as COM interface pointers.
 */
namespace NBEngineLib
{
    /// <summary>
    /// Without an InterfaceType attribute the runtime treats this interface as dual. Early-bound
    /// calls therefore use vtable slots taken in declaration order after the IDispatch methods, and
    /// DispIds matter only for late-bound calls.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("191DE627-3051-4F61-8F72-F4BE82A69F09")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IPartitionManager
    {
        /// <summary>
        /// Success comes back as a VARIANT_BOOL retval, while a failing HRESULT throws instead.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        bool Initialize();
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        bool Uninitialize();
        /// <summary>
        /// Properties and collections use separate enum key types. The VARIANT result is a boxed
        /// value that callers cast according to the key.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PARTITION_MANAGER_PROPERTY_TYPE eType);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PARTITION_MANAGER_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        object GetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_PARTITION_MANAGER_COLLECTION_TYPE eType);
        /// <summary>
        /// ComAliasName records that the return type's name in the type library is DRIVE_RESULT,
        /// and the enum value arrives as the retval. Each argument is marshalled as a pointer to
        /// its COM interface.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.DRIVE_RESULT")]
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        DRIVE_RESULT Create([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] JobData pIJobData, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Delete is declared before Commit even though its DispId is 8 and Commit's is 7. Vtable
        /// slots follow declaration order, so swapping these two declarations would route each
        /// early-bound call to the other native method.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.DRIVE_RESULT")]
        [global::System.Runtime.InteropServices.DispIdAttribute(8)]
        DRIVE_RESULT Delete([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pIDriveItem, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pIPartitionItem);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.DRIVE_RESULT")]
        [global::System.Runtime.InteropServices.DispIdAttribute(7)]
        DRIVE_RESULT Commit();
        /// <summary>
        /// Takes the same three arguments as Create, so one set of job and drive objects can be
        /// checked here and then passed to Create.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.DRIVE_RESULT")]
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        DRIVE_RESULT CanCreate([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] JobData pIJobData, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Occupies the last vtable slot and has DispId 10. Like Initialize, it takes no arguments
        /// and returns a VARIANT_BOOL retval.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        bool Initialize2();
    }
}
