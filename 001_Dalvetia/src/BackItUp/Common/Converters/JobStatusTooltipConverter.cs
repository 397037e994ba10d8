using System;
using System.Windows.Data;
using Utilities;

namespace BackItUp.Common.Converters
{
	/// <summary>Converts to a corresponding job tooltip</summary>
	public class JobStatusTooltipConverter : IValueConverter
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
			// A null source yields a null tooltip rather than an empty string, so the binding
			// shows no tooltip at all.
			if (value == null)
				return null;

            string tip = string.Empty;
			// Exact type comparison: a boxed JobStatus or EnableState matches, but any other type
			// falls to the final branch and gets the pause text.
			if (value.GetType() == typeof(NBEngineLib.JobStatus))
			{
                NBEngineLib.JobStatus js = (NBEngineLib.JobStatus) value;
				switch (js)
				{
					// Finished, failed, missed and canceled jobs all offer resume, the same as
					// paused ones; only started or running jobs offer pause.
					case NBEngineLib.JobStatus.eJobCompleted:
					case NBEngineLib.JobStatus.eJobFailed:
					case NBEngineLib.JobStatus.eJobMissed:
					case NBEngineLib.JobStatus.eJobCanceled:
						tip = UtilityFunctions.LoadString("IDS_RESUMEJOB");
						break;
					case NBEngineLib.JobStatus.eJobNoStatus:
					case NBEngineLib.JobStatus.eJobPaused:
						tip = UtilityFunctions.LoadString("IDS_RESUMEJOB");
						break;
					case NBEngineLib.JobStatus.eJobStarted:
					case NBEngineLib.JobStatus.eJobRunning:
						tip = UtilityFunctions.LoadString("IDS_PAUSEJOB");
						break;
				}
			}
            else if (value.GetType() == typeof(Ellemex.BackItUp.Models.EnableState))
            {
                Ellemex.BackItUp.Models.EnableState es = (Ellemex.BackItUp.Models.EnableState)value;
                switch (es)
                {
                    // Disabled maps to resume and Enabled to pause; any other EnableState value
                    // leaves the tooltip empty.
                    case Ellemex.BackItUp.Models.EnableState.Disabled:
                        tip = UtilityFunctions.LoadString("IDS_RESUMEJOB");
                        break;
                    case Ellemex.BackItUp.Models.EnableState.Enabled:
                        tip = UtilityFunctions.LoadString("IDS_PAUSEJOB");
                        break;
                }
            }
            else
            {
                // Values of any other type default to the pause tooltip.
                tip = UtilityFunctions.LoadString("IDS_PAUSEJOB");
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
