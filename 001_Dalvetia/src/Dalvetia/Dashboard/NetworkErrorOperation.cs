using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Shows the main window's error for an error code of the cloud service that a step of the
    /// mobile backup (a WorkTask) received: "100" no network, "1000" no answer, "3" the sign-in
    /// expired, "4" and "7" a wrong e-mail address or password, "8" and "9" an e-mail address
    /// that the service refused; any other code as an unknown error.
    /// </summary>
    public static class NetworkErrorOperation
    {
        /// <summary>
        /// True when the service answered error "0"; otherwise shows the error, "1000" when no
        /// answer came (null).
        /// </summary>
        public static bool IsSuccess(string error, WorkTask task)
        {
            if (error == "0")
            {
                return true;
            }
            DealWithNetworkError(error ?? "1000", task);
            return false;
        }

        /// <summary>
        /// Logs the code with the step's name and shows its text.
        /// </summary>
        public static void DealWithNetworkError(string error, WorkTask task)
        {
            Loger.WriteLine("{0}: the cloud service answered error {1}", task.TaskName, error);
            string textId;
            switch (error)
            {
                case "100":
                    textId = "IDS_SNS_ERROR_NETWORKDISCONNECTED";
                    break;
                case "1000":
                    textId = "IDS_CLOUD_ERROR_REQUEST_TIMEOUT";
                    break;
                case "3":
                    textId = "IDS_SNS_ERROR_INVALIAUTHORIZATION";
                    break;
                case "4":
                case "7":
                    textId = "IDS_CLOUD_INCORRECT_PASSWORD_DESC";
                    break;
                case "8":
                case "9":
                    textId = "IDS_CLOUD_INCORRECT_EMAIL_DESC";
                    break;
                default:
                    textId = "IDS_SNS_ERROR_UNKNOWN";
                    break;
            }
            MainWindowViewModel.Instance.ErrorContent = UtilityFunctions.LoadString(textId);
        }
    }
}
