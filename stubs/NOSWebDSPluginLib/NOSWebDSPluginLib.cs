// Stand-in for the interop assembly of the NOSWebDSPluginLib COM type library (the plug-in
// through which the Uploader talks to the SNS sites: login, albums, uploads), which this machine
// lacks. Interop declarations only, with the members that the Uploader calls; no COM server
// stands behind them here.
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using NMCoFoundationLib;
using NMDataServicesLib;

namespace NOSWebDSPluginLib
{
    /// <summary>
    /// How a site signs its user in.
    /// </summary>
    public enum NOSAuthType
    {
        AuthTypeLogin,
        AuthTypeAuthorization,
        AuthTypeAuthorization2
    }

    /// <summary>
    /// The plug-in for one site (its Provider), with the site's settings as named properties.
    /// </summary>
    [ComImport, Guid("3C330536-1146-4C32-B6A2-D086CBA94180"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWeb
    {
        string Provider { get; set; }

        string this[string name] { get; set; }

        NOSAuthType AuthType { get; }

        INMDSDirectory GetRootDirectoryForProvider(string provider);
    }

    /// <summary>
    /// The plug-in's COM class.
    /// </summary>
    [ComImport, Guid("BF7D9F66-F006-4B2C-82E7-DE519374CC9D")]
    public interface NOSWeb : INOSWeb
    {
    }

    /// <summary>
    /// Login by user name.
    /// </summary>
    [ComImport, Guid("0202D02E-1DBC-4346-8A9D-02D87B1FA093"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebLogin
    {
        bool LoggedIn { get; }

        string UserName { get; }
    }

    /// <summary>
    /// Login by the site's authorization.
    /// </summary>
    [ComImport, Guid("16C8C29F-BD93-4F35-8ACA-A112BF932341"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebAuthorization
    {
        bool IsAuthorizationRequired();
    }

    /// <summary>
    /// What the site takes.
    /// </summary>
    [ComImport, Guid("74B8A558-04B5-46D1-BAC2-51F8E6F87D47"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebInfo
    {
        INMCFConstStringList SupportedMediaTypes { get; }
    }

    /// <summary>
    /// The albums of the site: the ids of all, and the item ids of one.
    /// </summary>
    [ComImport, Guid("A88C8C91-DC1C-4D38-A145-749FB207D2D3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebInfoAlbum
    {
        INMCFConstStringList Albums { get; }

        INMCFConstStringList this[string albumId] { get; }
    }

    /// <summary>
    /// Sharing into the site's albums.
    /// </summary>
    [ComImport, Guid("F63A8624-1581-45CD-9727-4564FE7E877E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebUpload2
    {
        string CreateAlbum(string name, string description, object properties);

        string UploadStreamToAlbum(IStream stream, string fileName, string albumId);
    }

    /// <summary>
    /// The last error of the plug-in.
    /// </summary>
    [ComImport, Guid("969F1E52-EF58-4AEB-9EF1-B7171A781F04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INOSWebErrorInfo
    {
        int ErrorCode { get; }

        string ErrorMessage { get; }
    }
}
