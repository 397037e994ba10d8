/*
 * Declares a dual COM interface for a SCSI device speed object whose properties are read and set
 * by enum key, with values passed as VARIANTs.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("D3E0EC85-19E3-471B-B479-74F19AEB930C")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISCSIDeviceSpeed
    {
        /// <summary>
        /// The result is a boxed value whose managed type follows the VARIANT type, for example an
        /// int for a VT_I4 VARIANT.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType);
        /// <summary>
        /// vValue is converted to a VARIANT before the call, and a failing HRESULT from the native
        /// setter surfaces as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    }
}
