using System;
using System.Windows.Data;
using Utilities;

namespace BackItUp.Common.Converters
{
    /// <summary>Converts to a corresponding job tooltip</summary>
    public class JobStatusTooltipForSmallBtnConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>Converts job status to a corresponding tooltip</summary>
        /// <param name="value">Value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null returns null; a value that is not a JobStatus returns an empty string, not a
            // default tooltip.
            if (value == null)
                return null;

            string tip = string.Empty;
            // Uses the "all jobs" description strings, unlike the single-job converter, and has no
            // fallback for other types.
            if (value.GetType() == typeof(NBEngineLib.JobStatus))
            {
                NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)value;
                switch (js)
                {
                    // Every non-running status maps to the resume text; only started or running
                    // maps to pause.
                    case NBEngineLib.JobStatus.eJobCompleted:
                    case NBEngineLib.JobStatus.eJobFailed:
                    case NBEngineLib.JobStatus.eJobMissed:
                    case NBEngineLib.JobStatus.eJobCanceled:
                        tip = UtilityFunctions.LoadString("IDS_RESUMEALLJOB_DESC");
                        break;
                    case NBEngineLib.JobStatus.eJobNoStatus:
                    case NBEngineLib.JobStatus.eJobPaused:
                        tip = UtilityFunctions.LoadString("IDS_RESUMEALLJOB_DESC");
                        break;
                    case NBEngineLib.JobStatus.eJobStarted:
                    case NBEngineLib.JobStatus.eJobRunning:
                        tip = UtilityFunctions.LoadString("IDS_PAUSEALLJOB_DESC");
                        break;
                }
            }
            return tip;
        }

        /// <summary>Not supported</summary>
        /// <param name="value">Value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public Object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IValueConverter Members
    }
}
