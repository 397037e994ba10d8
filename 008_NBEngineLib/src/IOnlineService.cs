/*
 * Declares the dual COM interface through which managed code reads and writes settings of a native
 * online-service object, reads and replaces its collections, runs a query and fetches an error
 * text. Each early-bound call goes through the object's vtable. Property values travel as VARIANTs
 * and collections as bare IUnknown pointers, so callers cast the results themselves. No method
 * keeps its HRESULT, so a failing HRESULT surfaces as an exception rather than as a return value.
 */
namespace NBEngineLib
{
    /// <summary>
    /// The GUID is the IID passed to QueryInterface when a COM object is cast to this interface;
    /// changing it makes that cast fail with InvalidCastException.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("CA19EE76-97A2-4AB8-AD8B-105A575DC529")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IOnlineService
    {
        /// <summary>
        /// The enum key picks the property. The VARIANT result arrives as a boxed managed value
        /// whose type depends on that key, so callers cast it accordingly.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_SERVICE_PROPERTY_TYPE eType);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        void SetProperty([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_SERVICE_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// The returned IUnknown is wrapped in a runtime callable wrapper. Casting it to a
        /// collection interface is what runs QueryInterface for that interface's IID.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        object GetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_COLLECTION_TYPE eType);
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        void SetCollection([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_COLLECTION_TYPE eType, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);
        /// <summary>
        /// The bool is marshalled as a VARIANT_BOOL retval. A failing HRESULT throws instead of
        /// returning false.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        bool ExecuteQuery([global::System.Runtime.InteropServices.InAttribute()] NB_ONLINE_QUERY_TYPE eType);
        /// <summary>
        /// The BSTR result is copied into a managed string and then freed by the marshaller.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        string GetLastErrorMsg();
    }

}
