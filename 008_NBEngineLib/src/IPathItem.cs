/*
 * Declares a dual COM interface for a path item whose properties are read and written by an enum
 * key, with values passed as VARIANTs.
 */
namespace NBEngineLib
{
    /// <summary>
    /// These attributes are listed in a different order than in the other interfaces, which has no
    /// effect. Only the GUID, the flags and the member declarations shape the binding.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("A18D5C87-AC24-42F9-958A-223E2ADC3FE6")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    public interface IPathItem
    {
        /// <summary>
        /// GetProperty and SetProperty share the same key type. The result is a boxed value that
        /// the caller casts according to the key.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PATH_ITEM_PROPERTY eType);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_PATH_ITEM_PROPERTY eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    }
}
