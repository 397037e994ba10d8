/*
 * Holds the fixed names the dashboard uses for its data files, folders, device images, the
 * registration helper and registry preferences. It also holds the extension lists that sort files
 * into document, picture, music and video groups, all as compile-time constants.
 */
namespace Dalvetia.Dashboard.Resource
{
   public static class StringConstant
   {

       public const string ApplicationName = "Dalvetia.Dashboard";

       public const string SettingsXmlFileName = "Settings.xml";
        
       public const string LocalUserDataFileName = "LocalUserData.xml";

       public const string DeviceListXmlFileName = "DeviceList.xml";

       public const string DevicesFolder = "Devices";

       public const string DeviceSmallImg = "icon.png";

       public const string DeviceLargeImg = "hero.png";

       /// <summary>
       /// Same file name as DeviceSmallImg, so small and middle device images resolve to the same
       /// icon file.
       /// </summary>
       public const string DeviceMiddleImg = "icon.png";

       public const string DalvetiaRegisterExe = "DalvetiaRegister.exe";

       public const string ProductInfoImgFolder = "ProductInfoImg";

       public const string DalvetiaRegisterXMLPath = @"Dalvetia\Registration\SerialNumber.xml";

       /// <summary>
       /// Ends with an equals sign so a file path can be appended directly after it as the option's
       /// value.
       /// </summary>
       public const string DalvetiaRegisterXMLOption = @"/loadxml=";
     
       public const string DasDevicesInfoFileName = "devices.xml";

       public const string LogFileName = "DalvetiaDashboard.txt";

       /// <summary>
       /// A single backslash, the Windows path separator.
       /// </summary>
       public const string PathSeparator = "\\";

       public const string DalvetiaDataFolderName = "Dalvetia Dashboard 2.0";

       /// <summary>
       /// These paths repeat DalvetiaDataFolderName, so renaming that folder means updating them
       /// too.
       /// </summary>
       public const string DeviceFilePath = "Dalvetia\\Dalvetia Dashboard 2.0\\Devices";

       public const string SETTING_PATH = "Dalvetia\\Dalvetia Dashboard 2.0\\Files";

       public const string USERDATA_PATH = "Dalvetia\\Dalvetia Dashboard 2.0\\Users";

       //the registry key and value which store the language
       public const string LanguageCodeRegistryKey = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0\Preferences\General";

       public const string LanguageCodeValueName = "Language";

       //the registry key and value which store the debug mode state
       public const string DebugModeRegistryKey = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0\Preferences\General";

       public const string DebugModeValueName = "DebugMode";

       public const string IsFirstStartValueName = "IsFirstStart";

       public const string VideoName = "dashboardIntro-pc.wmv";

       public const string HomeSharing = "Dalvetia Central";

       /// <summary>
       /// Each filter is a comma-separated list of extensions without dots, and each ends in a
       /// comma, so String.Split(',') yields an empty final entry.
       /// </summary>
       public const string DocumentFilter = "doc,docx,docm,txt,xls,ppt,pptx,pptm,pdf,ps,rtf,dot,xlsx,xlsm,xml,xps,wpd,wks,wps,wdb,wri,htm,html,123,odf,odt,ods,odp,mobi,azw,prc,";

       public const string PicturesFilter = "jpg,jpeg,bmp,png,gif,tiff,";

       /// <summary>
       /// mp4, asf, rm and rmvb also appear in VideoFilter, so those extensions match both the
       /// music and the video lists.
       /// </summary>
       public const string MusicFilter = "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,";

       public const string VideoFilter = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";

       /// <summary>
       /// The sync lists differ from the plain ones: documents use a shorter set that adds key,
       /// numbers, pages and vcf, pictures add tif, music adds wpl, and video is identical.
       /// </summary>
       public const string syncDocumentFilter = "doc,docx,htm,html,key,numbers,pages,pdf,ppt,pptx,txt,rtf,vcf,xls,xlsx,";

       public const string syncPicturesFilter = "jpg,jpeg,bmp,png,gif,tiff,tif,";

       public const string syncMusicFilter = "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,wpl,";

       public const string syncVideoFilter = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";

       public const string InfoWIFIType = "wifi";

       public const string InfoDASType = "DAS";

       public const string ClearErrorContent = "";
   }
}
