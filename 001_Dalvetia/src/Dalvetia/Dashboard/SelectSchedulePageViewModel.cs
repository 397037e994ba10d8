/*
 * Backs a wizard page where the user picks how a backup job is scheduled (once, monthly by
 * weekday, weekly, daily, hourly or continuously), plus the week of month, weekday and time. The
 * constructor fills three bound item lists and sets the weekday and week of month from today's
 * date. When the navigation host calls LoadData on the first visit, UpdateFromJobData copies the
 * job's type, flags and start time into these selections, and SaveData calls UpdateToJobData to
 * write them back. The Has* properties derive from SelectedScheduleType and decide both which
 * controls are shown and which job-data properties are read and written.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using BackItUp.Common;
using NBEngineLib;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Utilities;
using TimeSpan = System.TimeSpan;

namespace Dalvetia.Dashboard
{
    class SelectSchedulePageViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        /// <summary>
        /// Shown until SelectedScheduleType is first assigned, which replaces it with the chosen
        /// schedule item's title.
        /// </summary>
        private string _title = Utilities.UtilityFunctions.LoadString("IDS_SELECT_SCHEDULE_DEFAULT_TITLE");
        public string _toolTipString;
        /// <summary>
        /// Starts as continuous backup, but the field initializer skips the setter, so the title,
        /// tooltip and checked item change only once LoadData assigns the job's type.
        /// </summary>
        private JobType _selectedScheduleType = JobType.eJobContinuousFileBackup;
        private MonthlyType _selectedMonthlyType = MonthlyType.First;
        private WeeklyType _selectedWeeklyType = WeeklyType.Monday;
        /// <summary>
        /// Created lazily by CheckedChangedCommand, so every read of that property returns the same
        /// command instance.
        /// </summary>
        private ICommand _checkedChangedCommand;
        /// <summary>
        /// Holds hour, minute and second for the time picker, though UpdateToJobData saves only the
        /// hours and minutes.
        /// </summary>
        public TimeSpan _dailyTime;
        /// <summary>
        /// Only the minute component is used; UpdateFromJobData always stores it as 0:mm:00.
        /// </summary>
        public TimeSpan _hourlyTime;

        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ToolTipString
        {
            get { return _toolTipString; }
            private set
            {
                _toolTipString = value;
                OnPropertyChanged("ToolTipString");
            }
        }

        public bool IsValidData
        {
            get
            {
                // This page never blocks finishing, since NavigationHostBase.CanFinish stops only
                // on a step that reports false here.
                return true;
            }
        }

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {           
            // Only the first visit reads the job; when isFirst is false, the current selections on
            // the page are kept as they are.
            if (isFirst)
            {
                UIJobData uiJobData = stepMyself.UserData as UIJobData;
                if (uiJobData == null || uiJobData.Data == null)
                {
                    // Both UserData and its Data must be present, because UpdateFromJobData reads
                    // its flags and dates from Data.
                    throw new ArgumentNullException("userData", "should be class UIJobData");
                }

                this.UpdateFromJobData(uiJobData);
            }

            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            UIJobData uiJobData = stepMyself.UserData as UIJobData;
            if (uiJobData == null || uiJobData.Data == null)
            {
                throw new ArgumentNullException("userData", "should be class UIJobData");
            }

            // Writes the selections into the UIJobData object held by the step, changing it in
            // place.
            this.UpdateToJobData(uiJobData);
            return ResultCode.OK;
        }

        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        //
        //schedule and time combination    
        //
        public ObservableCollection<PresentationSourceItem> ScheduleItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> MonthlyTypeItems { get; private set; }
        public ObservableCollection<PresentationSourceItem> WeeklyTypeItems { get; private set; }

        /// <summary>
        /// Gets the schedule page's title. This page's title is from resource IDS_STEP.
        /// </summary>
        public string SelectSchedulePageTitle
        {
            get { return string.Format(Utilities.UtilityFunctions.LoadString("IDS_STEP"), "3", "3"); }
        }

        public ICommand CheckedChangedCommand
        {
            get
            {
                if (this._checkedChangedCommand == null)
                {
                    this._checkedChangedCommand = new DelegateCommand<object>(this.OnCheckedChangedCommand, this.CanExcute);
                }

                return this._checkedChangedCommand;
            }
        }

        public JobType SelectedScheduleType
        {
            get { return _selectedScheduleType; }
            private set
            {
                this._selectedScheduleType = value;

                //set title
                var selectedItem = ScheduleItems.Where(item => (JobType)item.ID == this._selectedScheduleType);
                PresentationSourceItem _selectedItem = selectedItem.ElementAt(0);
                _selectedItem.IsChecked = true;
                // Title and tooltip follow the selected item; for example, choosing eJobWeekly
                // shows the IDS_SCHEDULE_TYPE_WEEKLY strings.
                Title = _selectedItem.Title;
                ToolTipString = _selectedItem.Tooltip;
                OnPropertyChanged("IsChecked");

                // The four visibility flags depend only on the schedule type, so each one is
                // raised again whenever the type changes.
                OnPropertyChanged("HasWeekNumber");
                OnPropertyChanged("HasDayOfWeek");
                OnPropertyChanged("HasTimePicker");
                OnPropertyChanged("HasMinutePicker");
            }
        }

        public MonthlyType SelectedMonthlyType
        {
            get { return this._selectedMonthlyType; }
            set
            {
                this._selectedMonthlyType = value;
                OnPropertyChanged("SelectedMonthlyType");
            }
        }

        public WeeklyType SelectedWeeklyType
        {
            get { return this._selectedWeeklyType; }
            set
            {
                this._selectedWeeklyType = value;
                OnPropertyChanged("SelectedWeeklyType");
            }
        }

        /// <summary>
        /// These flags form a chain: monthly shows week number, weekday and time; weekly shows
        /// weekday and time; daily shows time only; hourly shows only the minute picker; once and
        /// continuous show none of them.
        /// </summary>
        public bool HasWeekNumber
        {
            get { return this.SelectedScheduleType == JobType.eJobMonthlyDOW; }
        }

        public bool HasDayOfWeek
        {
            get { return this.HasWeekNumber || this.SelectedScheduleType == JobType.eJobWeekly; }
        }

        public bool HasTimePicker
        {
            get { return this.HasDayOfWeek || this.SelectedScheduleType == JobType.eJobDaily; }
        }


        /// <summary>
        /// This is never true together with HasTimePicker, since the two test different schedule
        /// types, so load and save each apply only one of the two time formats.
        /// </summary>
        public bool HasMinutePicker
        {
            get { return this.SelectedScheduleType == JobType.eJobHourly; }
        }

        public TimeSpan DailyTime
        {
            get { return _dailyTime; }
            set
            {
                _dailyTime = value;
                OnPropertyChanged("DailyTime");
            }
        }

        public TimeSpan HourlyTime
        {
            get { return _hourlyTime; }
            set
            {
                _hourlyTime = value;
                OnPropertyChanged("HourlyTime");
            }
        }

        /// <summary>
        /// Builds the three choice lists; ScheduleItems has to exist before SelectedScheduleType is
        /// ever set, because its setter searches that list.
        /// </summary>
        public SelectSchedulePageViewModel()
        {
            //create schedule collection items
            this.ScheduleItems = new ObservableCollection<PresentationSourceItem>();

            // Each schedule item's ID is the JobType that the SelectedScheduleType setter matches
            // against.
            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobOnce)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_SNAPSHOT"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_SNAPSHOT_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgsnapshot.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgsnapshot_inactive.png"),
            });

            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobMonthlyDOW)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_MONTHLY"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_MONTHLY_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgmonthly.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgmonthly_inactive.png"),
            });

            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobWeekly)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_WEEKLY"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_WEEKLY_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgweekly.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgweekly_inactive.png"),
            });

            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobDaily)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_DAILY"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_DAILY_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgdaily.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgdaily_inactive.png"),
            });

            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobHourly)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_HOURLY"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_HOURLY_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imghourly.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imghourly_inactive.png"),
            });

            this.ScheduleItems.Add(new PresentationSourceItem(JobType.eJobContinuousFileBackup)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_CONTINUOUSLY"),
                Tooltip = Utilities.UtilityFunctions.LoadString("IDS_SCHEDULE_TYPE_CONTINUOUSLY_DESC"),
                Image = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgcontinuously.png"),
                ImageInactive = (System.Windows.Media.ImageSource)Utilities.DashboardUtilityFunctions.LoadResource("imgcontinuously_inactive.png"),
            });

            //monthly type
            this.MonthlyTypeItems = new ObservableCollection<PresentationSourceItem>();
            // Monthly item IDs are MonthlyType values, which are later cast to
            // NB_JOBDATA_PROPERTY_TYPE to read and write one job-data flag per week of month.
            this.MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.First)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_MONTHLY_FIRST")
            });

            this.MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Second)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_MONTHLY_SECOND")
            });

            this.MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Third)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_MONTHLY_THIRD")
            });

            this.MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Fourth)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_MONTHLY_FORTH")
            });

            this.MonthlyTypeItems.Add(new PresentationSourceItem(MonthlyType.Last)
            {
                Title = Utilities.UtilityFunctions.LoadString("IDS_MONTHLY_LAST")
            });

            //weekly type 
            this.WeeklyTypeItems = new ObservableCollection<PresentationSourceItem>();
            // Weekly item IDs are WeeklyType values, which are cast the same way to give one
            // job-data flag per weekday.
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Monday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_MONDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Tuesday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_TUESDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Wednesday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_WEDNESDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Thursday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_THURSDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Friday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_FRIDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Saturday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_SATURDAY")));
            this.WeeklyTypeItems.Add(new PresentationSourceItem(WeeklyType.Sunday, Utilities.UtilityFunctions.LoadString("IDS_WEEKLY_SUNDAY")));

            // Maps today's DayOfWeek by name because WeeklyType values are not in weekday order;
            // Monday has no case and comes from the initial value, so running on a Thursday
            // selects WeeklyType.Thursday.
            WeeklyType type = WeeklyType.Monday;
            switch (DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Tuesday:
                    type = WeeklyType.Tuesday;
                    break;
                case DayOfWeek.Wednesday:
                    type = WeeklyType.Wednesday;
                    break;
                case DayOfWeek.Thursday:
                    type = WeeklyType.Thursday;
                    break;
                case DayOfWeek.Friday:
                    type = WeeklyType.Friday;
                    break;
                case DayOfWeek.Saturday:
                    type = WeeklyType.Saturday;
                    break;
                case DayOfWeek.Sunday:
                    type = WeeklyType.Sunday;
                    break;
            }

            this.SelectedWeeklyType = type;
            // Adds the week-of-month offset to First, so an offset of 0 gives First (187) and 2
            // gives Third (189); this depends on the MonthlyType members staying consecutive, and
            // an offset above 4 yields an unnamed enum value.
            this.SelectedMonthlyType = (MonthlyType)(Utilities.UtilityFunctions.GetWeekOfMonth(DateTime.Now) + MonthlyType.First);
        }

        private void OnCheckedChangedCommand(object parameter)
        {
            // Any parameter that is not a boxed JobType is ignored and leaves the selection
            // unchanged.
            if ((parameter != null) && (parameter is JobType))
            {
                this.SelectedScheduleType = (JobType)parameter;
            }
        }

        private void UpdateFromJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("uiJobData", "Shouldn't be null.");
            }

            // The type is set first so that the Has* flags used below reflect the loaded job.
            this.SelectedScheduleType = uiJobData.JobType;

            NB_JOBDATA_PROPERTY_TYPE type;

            //update for monthly combination
            foreach (var item in this.MonthlyTypeItems)
            {
                type = (NB_JOBDATA_PROPERTY_TYPE)item.ID;
                item.IsChecked = (bool)uiJobData.Data.GetProperty(type);
                if (item.IsChecked == true)
                {
                    this.SelectedMonthlyType = (MonthlyType)item.ID;
                }
            }

            //update for weekly combination
            foreach (var item in this.WeeklyTypeItems)
            {
                type = (NB_JOBDATA_PROPERTY_TYPE)item.ID;
                item.IsChecked = (bool)uiJobData.Data.GetProperty(type);
                if (item.IsChecked == true)
                {
                    this.SelectedWeeklyType = (WeeklyType)item.ID;
                }
            }

            // MaxValue marks an unset time; for once and continuous jobs it stays that way and is
            // replaced by the current time below.
            DateTime datetime = DateTime.MaxValue;
            if (this.HasTimePicker || this.HasMinutePicker)
            {
                datetime = uiJobData.JobStartDate;
                // A start date at either DateTime extreme counts as unset, so the job's creation
                // date is used instead.
                if (datetime <= DateTime.MinValue || datetime >= DateTime.MaxValue)
                {
                    datetime = uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE);
                }

                if (this.HasMinutePicker)
                {
                    // For hourly jobs only the stored minute is kept, while the hour and second
                    // come from the clock; for example, a stored 09:25 read at 16:40:12 gives
                    // 16:25:12.
                    datetime = new DateTime(1982, 8, 14, DateTime.Now.Hour, datetime.Minute, DateTime.Now.Second);
                }
            }

            if (datetime <= DateTime.MinValue || datetime >= DateTime.MaxValue)
            {
                datetime = DateTime.Now;
            }

            // DailyTime keeps hour, minute and second, while HourlyTime keeps only the minute; for
            // example, 14:05:30 gives DailyTime 14:05:30 and HourlyTime 00:05:00.
            DailyTime = new TimeSpan(datetime.Hour, datetime.Minute, datetime.Second);
            HourlyTime = new TimeSpan(0, datetime.Minute, 0);
        }

        private void UpdateToJobData(UIJobData uiJobData)
        {
            if (uiJobData == null)
            {
                throw new ArgumentNullException("uiJobData", "Shouldn't be null.");
            }

            uiJobData.JobType = this.SelectedScheduleType;
            // A one-time job is saved as a full backup, and every other schedule type as
            // incremental.
            uiJobData.BackupType = (this.SelectedScheduleType == JobType.eJobOnce) ? NBBackupType.eFullBackup : NBBackupType.eIncrementalBackup;

            // The type and the backup type are written both to the UIJobData fields and to the
            // property store in Data.
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, uiJobData.JobType);
            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, uiJobData.BackupType);

            // Weekday flags are written only for monthly and weekly jobs, true for the selected
            // day and false for the other six; for other types the existing flags are left
            // untouched.
            if (this.HasDayOfWeek)
            {
                //update weekly
                foreach (var item in this.WeeklyTypeItems)
                {
                    uiJobData.Data.SetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID, (this.SelectedWeeklyType == (WeeklyType)item.ID));
                }
            }

            //update monthly combination
            if (this.HasWeekNumber)
            {
                // Only monthly jobs get week-of-month flags, with SelectedMonthlyType set true and
                // the other four false.
                foreach (var item in this.MonthlyTypeItems)
                {
                    uiJobData.Data.SetProperty((NB_JOBDATA_PROPERTY_TYPE)item.ID, (this.SelectedMonthlyType == (MonthlyType)item.ID));
                }
            }

            // Once and continuous jobs skip this block and keep their stored start date.
            if (this.HasTimePicker || this.HasMinutePicker)
            {
                // The date part is always today; only the time of day comes from the pickers.
                DateTime dateTime = DateTime.Now;

                if (this.HasTimePicker)
                {
                    // Seconds are dropped, so a DailyTime of 14:30:45 is saved as today at
                    // 14:30:00.
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, this.DailyTime.Hours, this.DailyTime.Minutes, 0);
                }

                if (this.HasMinutePicker)
                {
                    // The hour is set to 0, so a HourlyTime of 00:20 is saved as today at
                    // 00:20:00; only the minute is read back on load.
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, this.HourlyTime.Minutes, 0);
                }

                uiJobData.JobStartDate = dateTime;

                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, dateTime);
            }
        }

        /// <summary>
        /// These values also serve as NB_JOBDATA_PROPERTY_TYPE ids in the load and save loops, and
        /// they must stay consecutive for the week-of-month arithmetic in the constructor.
        /// </summary>
        public enum MonthlyType
        {
            First = 187,
            Second = 188,
            Third = 189,
            Fourth = 190,
            Last = 191
        }

        /// <summary>
        /// These values also serve as NB_JOBDATA_PROPERTY_TYPE ids; their numeric order differs
        /// from weekday order, so the constructor maps days by name.
        /// </summary>
        public enum WeeklyType
        {
            Monday = 108,
            Tuesday = 109,
            Wednesday = 110,
            Thursday = 111,
            Friday = 112,
            Saturday = 106,
            Sunday = 107
        }
    }
}
