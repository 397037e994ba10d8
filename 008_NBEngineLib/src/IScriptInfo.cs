/*
 * Declares a dual COM interface for a script-information object whose properties are read and set
 * by enum key, with values carried as VARIANTs.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [global::System.Runtime.InteropServices.GuidAttribute("A2A16A7C-295E-4593-92AB-386972E3F6B7")]
    public interface IScriptInfo
    {
        /// <summary>
        /// DispIds 1 and 2 serve late-bound callers, while early-bound calls use vtable slots in
        /// declaration order.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCRIPT_PROPERTY_TYPE eType);
        /// <summary>
        /// A null vValue is sent as an empty VARIANT, and any other value must be of a type the
        /// marshaller can convert to a VARIANT.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_SCRIPT_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    }
}
