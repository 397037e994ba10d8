/*
 * Loads three localized notification strings and writes each one, after its resource key, to a
 * UTF-8 text file under the user's roaming application data folder, so that the device agent can
 * read them. Any existing file is deleted first. Errors while writing are logged and not rethrown.
 */
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Used to prepare notificaiton related languager in device agent
    /// </summary>
    public class DeviceRelatedLanguagerHelper
    {
        const string NotificationTitleKey = "IDS_DEVICE_NOTIFICATION_TITLE";
        const string NotificationDescriptionKey = "IDS_DEVICE_NOTIFICATION_DESC";
        const string NotificationDetailsButtonKey = "IDS_DETAILS";
        /// <summary>
        /// ExpandEnvironmentVariables resolves %Appdata% when the file is written. The Cache folder
        /// must already exist, because File.WriteAllText does not create directories.
        /// </summary>
        static string LanguageCachePath = @"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Cache\DeviceAgentLanguage.txt";

        /// <summary>
        /// 保存Notificaiton相关的语言到本地，以供Device Agent使用
        /// </summary>
        public static void WriteLanguageString()
        {
            // These loads run outside the try block, so an exception thrown while loading a string
            // reaches the caller instead of being logged.
            var title = UtilityFunctions.LoadString(NotificationTitleKey);
            var desc = UtilityFunctions.LoadString(NotificationDescriptionKey);
            var btnText = UtilityFunctions.LoadString(NotificationDetailsButtonKey);

            try
            {
                var path = System.Environment.ExpandEnvironmentVariables(LanguageCachePath);

                //在写之前，首先判断一下是否存在此文件，若存在则删除之
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // The file holds six lines that alternate between a key and its text. Readers that
                // pair the lines depend on this order.
                sb.AppendLine(NotificationTitleKey);
                sb.AppendLine(title);

                sb.AppendLine(NotificationDescriptionKey);
                sb.AppendLine(desc);

                sb.AppendLine(NotificationDetailsButtonKey);
                sb.AppendLine(btnText);

                System.IO.File.WriteAllText(path, sb.ToString(), System.Text.Encoding.UTF8);
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }
    }
}
