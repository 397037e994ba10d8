// Stand-in for the interop assembly of the NBOnlineServiceLib COM type library (the backup
// engine's clients of the cloud drives Dropbox and OneDrive: login, listing, transfer, delete),
// which this machine lacks. Interop declarations only, with the members that BackItUp calls; no
// COM server stands behind them here.
using System.Runtime.InteropServices;

namespace NBOnlineServiceLib
{
    /// <summary>
    /// What a OneDrive listing holds.
    /// </summary>
    public enum SD_OBJECT_TYPE
    {
        SD_OBJECT_ALL
    }

    /// <summary>
    /// The keys of a OneDrive file's data.
    /// </summary>
    public enum FILE_META_DATA_ITEM_TYPE
    {
        SD_FILE_NAME,
        SD_FILE_EX_ID,
        SD_FILE_TYPE,
        SD_FILE_SIZE,
        SD_FILE_UPDATE_TIME
    }

    /// <summary>
    /// The state of a transfer.
    /// </summary>
    public enum TRANSFER_STATE
    {
    }

    /// <summary>
    /// The last error of the Dropbox client.
    /// </summary>
    public enum E_DROPBOX_ERROR_CODE
    {
        DROPBOX_ERROR_SUCCESS,
        DROPBOX_ERROR_TOKEN_EXPIRED,
        DROPBOX_ERROR_NETWORK_DISCONNECT,
        DROPBOX_ERROR_DEST_NOT_EXIST,
        DROPBOX_ERROR_SPACE_NOT_ENOUGH,
        DROPBOX_ERROR_NOT_FOUND
    }

    /// <summary>
    /// The last error of the OneDrive client.
    /// </summary>
    public enum E_ONEDRIVE_ERROR_CODE
    {
        ONEDRIVE_ERROR_SUCCESS,
        ONEDRIVE_ERROR_TOKEN_EXPIRED,
        ONEDRIVE_ERROR_NETWORK_DISCONNECT,
        ONEDRIVE_ERROR_DEST_NOT_EXIST,
        ONEDRIVE_ERROR_SPACE_NOT_ENOUGH,
        ONEDRIVE_ERROR_NOT_FOUND
    }

    /// <summary>
    /// Keyed data of an account or of a file.
    /// </summary>
    [ComImport, Guid("37195A71-CE97-45E1-A50D-1A46D5DEC444"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBDataPaires
    {
        dynamic GetData(object key);

        void SetData(object key, object value);
    }

    /// <summary>
    /// The data's COM class.
    /// </summary>
    [ComImport, Guid("D6639619-A50F-4F6F-BE32-E1DE62B79568"), CoClass(typeof(NBDataPairesClass))]
    public interface NBDataPaires : INBDataPaires
    {
    }

    [ComImport, Guid("518D2946-E29E-4C46-814B-662C227CCE32")]
    public class NBDataPairesClass
    {
    }

    /// <summary>
    /// A listing of files, each an NBDataPaires.
    /// </summary>
    [ComImport, Guid("83D14EA7-A4B9-4710-A745-194518E26DDC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface NBDataCollection
    {
        uint GetCount();

        object At(uint index);
    }

    /// <summary>
    /// Called back by a transfer.
    /// </summary>
    [ComImport, Guid("AB7499D0-8B9C-46AF-9E86-C673202D693E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBCallBack
    {
        void DownloadCallback(uint progress, TRANSFER_STATE state);

        void Callback(ref object iVal);
    }

    /// <summary>
    /// The login of a client to its cloud drive.
    /// </summary>
    [ComImport, Guid("B23DF696-E45D-481E-A3C0-14FE7C90D6C2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBLogin
    {
        void SetApp(string appKey, string appSecret);

        string GetAuthorizationUrl();

        NBDataPaires FinishAuthorization(string url);

        bool IsAuthorized(bool refresh);

        bool ResetAuthorization();

        string GetUserName();

        NBDataPaires GetAccountInfo();
    }

    /// <summary>
    /// The transfers of a client.
    /// </summary>
    [ComImport, Guid("DAA8805C-FBF3-48A6-8030-787BF7B25605"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBDataTransfer
    {
        void DownLoadFile(string localPath, NBDataPaires file, bool overwrite, string uniqueId, INBCallBack callBack);
    }

    /// <summary>
    /// The listings of the OneDrive client.
    /// </summary>
    [ComImport, Guid("89C3FEBE-74C6-4BD4-832A-E876E93BF1C7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBEnumer
    {
        NBDataCollection EnumFiles(string folder, bool isPath, SD_OBJECT_TYPE objectType, int start, string filter, bool recursive);
    }

    /// <summary>
    /// The Dropbox client's COM class.
    /// </summary>
    [ComImport, Guid("7FAE575C-ACBE-48FC-B8E5-D0E50BD311FD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface NBDropbox
    {
        bool Initial(bool isDebug, string logPath, string dataPath);

        INBLogin ILogin();

        INBDataTransfer ITransfer();

        NBDataCollection ListFiles(string folderPath);

        bool DeleteFileObject(string path);

        string GetLastErrorString();

        E_DROPBOX_ERROR_CODE GetLastErrorCode();
    }

    /// <summary>
    /// The OneDrive client.
    /// </summary>
    [ComImport, Guid("C74DF866-4463-4A2C-AAC8-A3E21397C667"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INBSkyDrive
    {
        bool Initial(bool isDebug, string logPath, string dataPath);

        INBLogin ILogin();

        INBDataTransfer ITransfer();

        INBEnumer IEnumer();

        bool DeleteFolder(string id, bool permanent);

        string GetLastErrorString();

        E_ONEDRIVE_ERROR_CODE GetLastErrorCode();
    }

    /// <summary>
    /// The OneDrive client's COM class.
    /// </summary>
    [ComImport, Guid("85F64349-D57C-4E3F-BBE3-6358BD864A40"), CoClass(typeof(NBSkyDriveClass))]
    public interface NBSkyDrive : INBSkyDrive
    {
    }

    [ComImport, Guid("843D4E54-B34E-4E47-87CB-018476009D4E")]
    public class NBSkyDriveClass
    {
    }
}
