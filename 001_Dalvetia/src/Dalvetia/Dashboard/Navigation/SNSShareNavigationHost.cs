/*
 * Builds a three-step wizard for sharing to a social network: pick the account, pick the files,
 * pick the album. The constructor fills the step list only when share job data is given. The
 * account step is disabled and titled after the site, and the files and album steps both receive
 * that job data object. Moving to the files step is always allowed, and other moves are blocked
 * only by a files-step controller reporting invalid data. Finishing needs both the files and album
 * view models to be navigation-bar controllers reporting valid data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellemex.BackItUp.Navigation;
using Dalvetia.Dashboard.Contract;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Share;
using Utilities;
namespace Dalvetia.Dashboard.Navigation
{
    /// <summary>
    /// A navigation host for the steps of the share to my social network tasks.
    /// </summary>
    public class SNSShareNavigationHost : NavigationHostBase
    {
        private readonly BackItUp.Sns.UIModel.ShareJobData _userData = new BackItUp.Sns.UIModel.ShareJobData();
        private readonly ObservableCollection<INavigationStep> _steps = new ObservableCollection<INavigationStep>();
        /// <summary>
        /// Step 0 has no page source, so it acts only as a label for the chosen account.
        /// </summary>
        private readonly NavigationStep _step0 = new NavigationStep(null, UtilityFunctions.LoadString("IDS_SHARE_SELECT_ACCOUNT"));
        private readonly NavigationStep _step1 = new NavigationStep("Dalvetia.Dashboard.Share.SelectFilesPage", UtilityFunctions.LoadString("IDS_SHARE_SELECT_FILES"));
        private readonly NavigationStep _step2 = new NavigationStep("Dalvetia.Dashboard.Share.SelectAlbumPage", UtilityFunctions.LoadString("IDS_SHARE_SELECT_ALBUM"));

        public SNSShareNavigationHost(BackItUp.Sns.UIModel.ShareJobData shareJobData)
        {
            // With null job data no step is added and Steps stays empty.
            if (shareJobData != null)
            {
                _step0.IsEnabled = false;
                if (shareJobData.Service != null)
                {
                    _step0.Title = shareJobData.Service.SnsSite.ToString();
                    // Only Flickr and Picassa get a site-specific album step title; every other
                    // site keeps the default album title.
                    switch (shareJobData.Service.SnsSite)
                    {
                        case (SnsSite.Flickr):
                            _step2.Title = (UtilityFunctions.LoadString("IDS_NAVI_SHARE_SELECT_SET"));
                            break;
                        case (SnsSite.Picassa):
                            _step2.Title = (UtilityFunctions.LoadString("IDS_NAVI_SHARE_SELECT_CATA"));
                            break;
                    }
                }

                _step1.UserData = shareJobData;
                _step2.UserData = shareJobData;

                _steps.Add(_step0);
                _steps.Add(_step1);
                _steps.Add(_step2);
            }
        }

        public override IEnumerable<INavigationStep> Steps
        {
            get { return _steps; }
            // Assignments are discarded, so the step list can only be the one built by the
            // constructor.
            set { }
        }

        public override bool CanFinish()
        {
            bool isFinish = false;
            // step2Model reads the files step and step3Model reads the album step. A view model
            // that is missing or is not an INavigationBarController makes CanFinish return false.
            INavigationBarController step2Model = _step1.ViewModel as INavigationBarController;
            INavigationBarController step3Model = _step2.ViewModel as INavigationBarController;
            if (step3Model != null && step3Model.IsValidData && step2Model != null && step2Model.IsValidData)
            {
                isFinish = true;
            }
            return isFinish;
        }
    public override bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
    {
        if (stepTo == _step1)
            {
                return true;
            }

            // Unlike CanFinish, a files-step view model that is missing or is not a controller
            // does not block the move; only one that reports invalid data does.
            INavigationBarController step1Model = _step1.ViewModel as INavigationBarController;
            if (step1Model != null && !step1Model.IsValidData)
            {
                return false;
            }
            return true;
        }
    }
}
