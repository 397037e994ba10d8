// Stand-in for the interop assembly of the NMDataServicesLib COM type library (the media
// framework's data services: accessors of files and of a plug-in's directories), which this
// machine lacks. Interop declarations only, with the members that BackItUp and the Uploader
// call; no COM server stands behind them here.
using System.Runtime.InteropServices;
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    /// <summary>
    /// Reads the metadata of an object.
    /// </summary>
    [ComImport, Guid("A8AA7945-92EF-4B35-A636-5B2D1AEDF13E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMDSGetObjectMetaData
    {
        INMCFMediaObjectMetaData GetObjectMetaData(uint metaDataTypes);
    }

    /// <summary>
    /// The basic information of a directory entry.
    /// </summary>
    [ComImport, Guid("992C1DEA-D243-4764-B86A-34CA1972722E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMDSDirEntryBasicInfo
    {
        int GetAttributes();
    }

    /// <summary>
    /// A directory of a data source; GetAccessorForId gives the accessor that its name asks for.
    /// </summary>
    [ComImport, Guid("E7816ACC-C7DC-41D6-B9B7-24B695B4370D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMDSDirectory
    {
        INMCFStringEnumerator EnumChildrenIds(int flags);

        string GetDisplayNameForId(string id, int flags);

        dynamic GetAccessorForId(string id, string accessorName);
    }

    /// <summary>
    /// Opens a file through the accessor that its name asks for.
    /// </summary>
    [ComImport, Guid("E0043CB2-88AE-4687-A270-8BB67859B422"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INMDSUriAccessFactory
    {
        dynamic OpenUriAs(string uri, string accessorName);
    }

    /// <summary>
    /// The factory's COM class.
    /// </summary>
    [ComImport, Guid("A2BE46BA-BF55-4116-8FFC-3AC0DD0CCDA6"), CoClass(typeof(NMDSUriAccessFactoryClass))]
    public interface NMDSUriAccessFactory : INMDSUriAccessFactory
    {
    }

    [ComImport, Guid("713469FE-14F4-4234-B96C-F8FB8B4EE08B")]
    public class NMDSUriAccessFactoryClass
    {
    }
}
