/*
 * Declares a dual COM interface that gives keyed get and set access to the properties of an
 * online-service data object, with values carried as VARIANTs.
 */
namespace NBEngineLib
{
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("CEB90F8A-0E8A-4ADD-A5B9-B48AAD06D205")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IOnlineServiceData
    {
        /// <summary>
        /// Both methods take the same enum key. GetProperty returns a boxed value whose managed
        /// type depends on the key, so callers cast it.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType);
        /// <summary>
        /// The managed vValue is converted to a VARIANT on the way in, so its type must be one the
        /// marshaller can map, such as a string, a number or a bool. A failing HRESULT from the
        /// setter is raised as an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
    }
}
