/*
 * Declares a dual COM interface for SCSI device information, with keyed property get and set and
 * keyed collection reads. Unlike several sibling interfaces, it has no SetCollection, so
 * collections can only be read through it.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("8EE44C8E-A0D6-4080-9D51-808DE536F290")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISCSIDeviceInfo
    {
        /// <summary>
        /// The VARIANT result arrives as a boxed value, which callers cast according to the key.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType);
        /// <summary>
        /// The managed value is converted to a VARIANT on the way in, so its type must be one the
        /// marshaller can map.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// Returns an IUnknown wrapped in a runtime callable wrapper. Callers cast it to the
        /// collection interface they expect, which runs QueryInterface and throws if that interface
        /// is not supported.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        object GetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_SCSIDEVICEINFO_COLLECTION_TYPE eType);
    }

}
