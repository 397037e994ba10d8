/*
 * Two one-way WPF value converters turn a status enum into a tooltip string, loading it by
 * resource key through UtilityFunctions.LoadString. TooltipConverter checks the exact runtime type
 * of the bound value against four task-status enums and picks one of two keys for each enum.
 * SNSProcessStatusTooltipConverter maps a job status to a resume key or a pause key. Both
 * converters return null for a null value and an empty string for a value of any other type. Both
 * throw from ConvertBack, so any binding that uses them must be one-way.
 */
using System;
using System.Windows.Data;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard;
using BackItUp.Common;
using Utilities;

namespace BackItUp.Common.Converters
{
    [ValueConversion(typeof(System.Collections.ArrayList), typeof(string))]
    public class TooltipConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The checks below compare GetType() for equality, so a boxed value matches only its own
        /// enum type. An int or an enum not listed here skips every branch and produces
        /// string.Empty rather than null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            string str = string.Empty;
            if (value.GetType() == typeof(BackupTaskStatus))
            {
                BackupTaskStatus status = (BackupTaskStatus)value;
                // eProtected, eHalted and eFailed share the plan tooltip. eNone and every status
                // not listed share the no-plan tooltip. For example, eHalted gives
                // "IDS_PROTECT_ICON_TOOLTIP".
                switch (status)
                { 
                    case BackupTaskStatus.eNone:
                        str = UtilityFunctions.LoadString("IDS_PROTECT_ICON_TOOLTIP_NOPLAN");
                        break;
                    case BackupTaskStatus.eProtected:
                    case BackupTaskStatus.eHalted:
                    case BackupTaskStatus.eFailed:
                        str = UtilityFunctions.LoadString("IDS_PROTECT_ICON_TOOLTIP");
                        break;
                    default:
                        str = UtilityFunctions.LoadString("IDS_PROTECT_ICON_TOOLTIP_NOPLAN");
                        break;
                }
            }
            else if (value.GetType() == typeof(ShareTaskStatus))
            {
                ShareTaskStatus status = (ShareTaskStatus)value;
                // Only eFailed gets the general description. eNone and every other share status
                // fall back to the no-account text.
                switch (status)
                {
                    case ShareTaskStatus.eNone:
                        str = UtilityFunctions.LoadString("IDS_SHARE_TITLE_DESC_NOACCOUNT");
                        break;
                    case ShareTaskStatus.eFailed:
                        str = UtilityFunctions.LoadString("IDS_SHARE_TITLE_DESC");
                        break;
                    default:
                        str = UtilityFunctions.LoadString("IDS_SHARE_TITLE_DESC_NOACCOUNT");
                        break;
                }
            }
            else if (value.GetType() == typeof(SaveTaskStatus))
            {
                SaveTaskStatus status = (SaveTaskStatus)value;
                // Follows the same rule as the share status: eFailed gets the general archive
                // text, and every other value gets the no-account text.
                switch(status)
                {
                    case SaveTaskStatus.eNone:
                        str = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE_DESC_NOACCOUNT");
                        break;
                    case SaveTaskStatus.eFailed:
                        str = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE_DESC"); 
                        break;
                    default:
                        str = UtilityFunctions.LoadString("IDS_ARCHIVE_TITLE_DESC_NOACCOUNT");
                        break;
                }
            }
            else if (value.GetType() == typeof(SyncTaskStatus))
            {
                SyncTaskStatus status = (SyncTaskStatus)value;
                // Follows the backup mapping: eProtected, eHalted and eFailed give the sync
                // tooltip, and all other values give the no-plan tooltip.
                switch(status)
                {                   
                    case SyncTaskStatus.eNone:
                        str = UtilityFunctions.LoadString("IDS_SYNC_ICON_TOOLTIP_NOPLAN");
                        break;
                    case SyncTaskStatus.eProtected:                    
                    case SyncTaskStatus.eHalted:
                    case SyncTaskStatus.eFailed:
                        str = UtilityFunctions.LoadString("IDS_SYNC_ICON_TOOLTIP");
                        break;
                    default:
                        str = UtilityFunctions.LoadString("IDS_SYNC_ICON_TOOLTIP_NOPLAN");
                        break;
                }
            }
            // str is still empty here only when the value's type matched none of the four status
            // enums.
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion cannot be reversed, so it throws instead of returning
            // DependencyProperty.UnsetValue.
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(System.Collections.ArrayList), typeof(string))]
    public class SNSProcessStatusTooltipConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// A value that isn't an SNSJobStatus, or a status that isn't listed below, returns
        /// string.Empty. Only a null value returns null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            string str = string.Empty;
            if (value.GetType() == typeof(SNSJobStatus))
            {
                SNSJobStatus status = (SNSJobStatus)value;
                // Six statuses, from Pausing through Enabled, give the resume string. Holding and
                // Scheduled give the pause string. For example, Waiting_Connection gives
                // "IDS_RESUMEJOB".
                switch (status)
                {
                    case SNSJobStatus.Pausing:
                    case SNSJobStatus.NBEProcessing:
                    case SNSJobStatus.NBEProcessing_Waiting:
                    case SNSJobStatus.Waiting_Connection:
                        str = UtilityFunctions.LoadString("IDS_RESUMEJOB");
                        break;
                    case SNSJobStatus.NotConfigured:
                    case SNSJobStatus.Enabled:
                        str = UtilityFunctions.LoadString("IDS_RESUMEJOB");
                        break;
                    case SNSJobStatus.Holding:
                    case SNSJobStatus.Scheduled:
                        str = UtilityFunctions.LoadString("IDS_PAUSEJOB");
                        break;
                    // Any other job status leaves str empty, so no tooltip text is shown.
                    default:
                        break;
                }
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
