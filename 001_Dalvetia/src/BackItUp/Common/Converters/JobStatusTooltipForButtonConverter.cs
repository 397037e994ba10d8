/*
 * Picks the localized tooltip for a pause/resume button from a multi-binding. The first bound
 * value is the job status and the second is an object whose runtime type selects the string
 * family: backup, share or save tasks get "all jobs" descriptions, and any other type gets the
 * single-job texts. Within each family, started and running jobs get a pause text and the other
 * listed statuses get a resume text. Any failure while reading the values produces an empty string
 * instead of an exception.
 */
using System;
using System.Windows.Data;
using Utilities;
namespace BackItUp.Common.Converters
{
    /// <summary>Converts to a corresponding job tooltip</summary>
    public class JobStatusTooltipForButtonConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>Converts job status to a corresponding tooltip</summary>
        /// <param name="values">Values produced by the binding sources.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public Object Convert(object[] values,Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays empty and is returned as is when no branch assigns it, for example when the
            // status matches none of the cases in the switch.
            string tip = string.Empty;
            // The binding must supply exactly two values, status first and owner object second;
            // any other count returns the empty string without reading the array.
            if (values.Length != 2)
            {
                return tip;
            }

            // The guarded code throws in two cases: a null second value (calling GetType on null)
            // or a first value that is not a boxed JobStatus (the unboxing cast). Either way
            // control reaches the final return with tip still empty.
            try
            {
                // The comparison uses the exact runtime type, so an instance of a type derived
                // from BackupTaskStatus goes past this branch and the next two, and ends in the
                // final else branch.
                if (values[1].GetType() == typeof(Dalvetia.Dashboard.BackupTaskStatus))
                {
                    // Example: values = { eJobRunning, a BackupTaskStatus } goes through this
                    // branch to the started/running case and loads IDS_PAUSEALLJOB_DESC.
                    NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)values[0];
                    switch (js)
                    {
                        case NBEngineLib.JobStatus.eJobCompleted:
                        case NBEngineLib.JobStatus.eJobFailed:
                        case NBEngineLib.JobStatus.eJobMissed:
                        case NBEngineLib.JobStatus.eJobCanceled:
                            // Completed, failed, missed and canceled load the same string as
                            // no-status and paused. In this switch only started and running
                            // produce the pause text.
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
                else if (values[1].GetType() == typeof(Dalvetia.Dashboard.ShareTaskStatus))
                {
                    // Same status split as the backup branch, but it uses the share-specific
                    // resume and pause ids.
                    NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)values[0];
                    switch (js)
                    {
                        case NBEngineLib.JobStatus.eJobCompleted:
                        case NBEngineLib.JobStatus.eJobFailed:
                        case NBEngineLib.JobStatus.eJobMissed:
                        case NBEngineLib.JobStatus.eJobCanceled:
                            tip = UtilityFunctions.LoadString("IDS_RESUMESHAREALLJOB_DESC");
                            break;
                        case NBEngineLib.JobStatus.eJobNoStatus:
                        case NBEngineLib.JobStatus.eJobPaused:
                            tip = UtilityFunctions.LoadString("IDS_RESUMESHAREALLJOB_DESC");
                            break;
                        case NBEngineLib.JobStatus.eJobStarted:
                        case NBEngineLib.JobStatus.eJobRunning:
                            tip = UtilityFunctions.LoadString("IDS_PAUSESHAREALLJOB_DESC");
                            break;
                    }
                }
                else if (values[1].GetType() == typeof(Dalvetia.Dashboard.SaveTaskStatus))
                {
                    // Same status split again, using the save-specific ids.
                    NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)values[0];
                    switch (js)
                    {
                        case NBEngineLib.JobStatus.eJobCompleted:
                        case NBEngineLib.JobStatus.eJobFailed:
                        case NBEngineLib.JobStatus.eJobMissed:
                        case NBEngineLib.JobStatus.eJobCanceled:
                            tip = UtilityFunctions.LoadString("IDS_RESUMESAVEALLJOB_DESC");
                            break;
                        case NBEngineLib.JobStatus.eJobNoStatus:
                        case NBEngineLib.JobStatus.eJobPaused:
                            tip = UtilityFunctions.LoadString("IDS_RESUMESAVEALLJOB_DESC");
                            break;
                        case NBEngineLib.JobStatus.eJobStarted:
                        case NBEngineLib.JobStatus.eJobRunning:
                            tip = UtilityFunctions.LoadString("IDS_PAUSESAVEALLJOB_DESC");
                            break;
                    }
                }
                else if (values[1].GetType() == typeof(Dalvetia.Dashboard.SocialTaskStatus))
                {
                    // The social type uses the same single-job ids as the final fallback branch,
                    // not an "all jobs" description.
                    NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)values[0];
                    
                    switch (js)
                    {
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
                else
                {
                    // Fallback for any second value of another type, including a derived type of
                    // the three task types above.
                    NBEngineLib.JobStatus js = (NBEngineLib.JobStatus)values[0];
                    switch (js)
                    {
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
                
            }
            catch
            {
            }
            // Holds a loaded string, or the empty string if the count check, a thrown exception or
            // an unmatched status left it unset.
            return tip;

        }

        /// <summary>Not supported</summary>
        /// <param name="value">Value produced by the binding source.</param>
        /// <param name="targetTypes">Array of target types.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public Object[] ConvertBack(Object value, Type[] targetTypes,object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion cannot be reversed, so this converter works only in one-way bindings.
            throw new NotSupportedException();
        }

        #endregion
    }
}
