using System.Collections.ObjectModel;
using System.Windows.Input;
using BackItUp.Common;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// Navigation between pages in a frame: the steps that were navigated to, in order, the
    /// current one among them, and the commands that go to a page, back and forward. A step
    /// that is navigated to again becomes current; a new step replaces the steps after the
    /// current one. The step left and the step reached are asked first (LeaveTo, the host's
    /// CanNavigate) and told after (LoadData). Without a wizard host, which prepares and closes
    /// its own steps, a step is prepared when it comes in (Preprocessor) and closed when it goes
    /// (Close), as the main window's pages are.
    /// </summary>
    public class NavigationViewModel : ViewModelBase, INavigationService
    {
        private ObservableCollection<INavigationStep> navigationSteps = new ObservableCollection<INavigationStep>();
        private int currentIndex = -1;
        private string navigationTitle;
        private bool hasNavigationBar;
        private bool hasSyncNavigationBar;
        private ICommand navigateCommand;
        private ICommand goBackCommand;
        private ICommand goForwardCommand;

        /// <summary>The title shown above the pages.</summary>
        public string NavigationTitle
        {
            get { return navigationTitle; }
            set { navigationTitle = value; OnPropertyChanged("NavigationTitle"); }
        }

        /// <summary>Whether the wizard's navigation bar is shown.</summary>
        public bool HasNavigationBar
        {
            get { return hasNavigationBar; }
            set { hasNavigationBar = value; OnPropertyChanged("HasNavigationBar"); }
        }

        /// <summary>Whether the sync wizard's navigation bar is shown.</summary>
        public bool HasSyncNavigationBar
        {
            get { return hasSyncNavigationBar; }
            set { hasSyncNavigationBar = value; OnPropertyChanged("HasSyncNavigationBar"); }
        }

        /// <summary>The frame's navigation, which shows the current step's page.</summary>
        public System.Windows.Navigation.NavigationService NavigationService { get; set; }

        /// <summary>The wizard that decides which steps may be navigated between.</summary>
        public INavigationHostController NavigationHostController { get; set; }

        /// <summary>
        /// Goes to the page that the parameter names: a page's type name, a step, or a
        /// NavigationSourceType, which opens that wizard in the navigation page.
        /// </summary>
        public ICommand NavigateCommand
        {
            get { return navigateCommand ?? (navigateCommand = new DelegateCommand<object>(parameter => Navigate(ToStep(parameter)), parameter => ToStep(parameter) != null)); }
        }

        /// <summary>Goes back to the step before the current one.</summary>
        public ICommand GoBackCommand
        {
            get { return goBackCommand ?? (goBackCommand = new DelegateCommand<object>(parameter => Navigate(PreviousStep), parameter => PreviousStep != null)); }
        }

        /// <summary>Goes on to the step after the current one.</summary>
        public ICommand GoForwardCommand
        {
            get { return goForwardCommand ?? (goForwardCommand = new DelegateCommand<object>(parameter => Navigate(NextStep), parameter => NextStep != null)); }
        }

        /// <summary>The steps navigated to, in order.</summary>
        public ObservableCollection<INavigationStep> NavigationSteps
        {
            get { return navigationSteps; }
            set
            {
                navigationSteps = value ?? new ObservableCollection<INavigationStep>();
                currentIndex = -1;
                OnPropertyChanged("NavigationSteps");
                OnPropertyChanged("CurrentStep");
            }
        }

        /// <summary>The step whose page is shown; null before the first navigation.</summary>
        public INavigationStep CurrentStep
        {
            get { return StepAt(currentIndex); }
        }

        /// <summary>The step before the current one; null when there is none.</summary>
        public INavigationStep PreviousStep
        {
            get { return StepAt(currentIndex - 1); }
        }

        private INavigationStep NextStep
        {
            get { return StepAt(currentIndex + 1); }
        }

        /// <summary>
        /// The index of the step to the page sourceUri (and wizard sourceId, unless -1); -1
        /// when there is none.
        /// </summary>
        public int FindStep(string sourceUri, long sourceId)
        {
            for (int i = 0; i < navigationSteps.Count; i++)
            {
                INavigationStep step = navigationSteps[i];
                if (step.SourceUri == sourceUri && (sourceId == -1L || step.SourceId == sourceId))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes count steps from index on; the current step stays current when it is kept.
        /// </summary>
        public void RemoveSteps(int index, int count)
        {
            INavigationStep current = CurrentStep;
            for (int i = 0; i < count && index < navigationSteps.Count; i++)
            {
                CloseStep(navigationSteps[index]);
                navigationSteps.RemoveAt(index);
            }
            currentIndex = current == null ? -1 : navigationSteps.IndexOf(current);
            OnPropertyChanged("CurrentStep");
        }

        /// <summary>
        /// Shows the step's page after the current step and the wizard allowed leaving, and lets
        /// the step's view model load its data (isFirst when the step is new to the list);
        /// returns whether the page was shown.
        /// </summary>
        public bool Navigate(INavigationStep step)
        {
            if (step == null)
            {
                return false;
            }

            INavigationStep from = CurrentStep;
            if (from != null && from != step)
            {
                INavigationStepController leaving = from.ViewModel as INavigationStepController;
                if (leaving != null && leaving.LeaveTo(from, step) != ResultCode.OK)
                {
                    return false;
                }
                if (NavigationHostController != null && !NavigationHostController.CanNavigate(from, step))
                {
                    return false;
                }
            }

            int index = navigationSteps.IndexOf(step);
            bool isFirst = index < 0;
            if (index < 0)
            {
                index = FindStep(step.SourceUri, step.SourceId);
            }
            if (index < 0)
            {
                while (navigationSteps.Count > currentIndex + 1)
                {
                    CloseStep(navigationSteps[navigationSteps.Count - 1]);
                    navigationSteps.RemoveAt(navigationSteps.Count - 1);
                }
                navigationSteps.Add(step);
                index = navigationSteps.Count - 1;
            }
            else
            {
                if (navigationSteps[index] != step)
                {
                    CloseStep(navigationSteps[index]);
                }
                navigationSteps[index] = step;
            }
            currentIndex = index;

            if (NavigationService != null && step.SourceElement != null)
            {
                NavigationService.Navigate(step.SourceElement);
            }

            INavigationStepController arriving = step.ViewModel as INavigationStepController;
            if (arriving != null)
            {
                if (isFirst && NavigationHostController == null)
                {
                    arriving.Preprocessor(step);
                }
                arriving.LoadData(isFirst, step, from);
            }

            OnPropertyChanged("CurrentStep");
            OnPropertyChanged("PreviousStep");
            return true;
        }

        /// <summary>
        /// The step that a navigation parameter names; null for anything else.
        /// </summary>
        private INavigationStep ToStep(object parameter)
        {
            INavigationStep step = parameter as INavigationStep;
            if (step != null)
            {
                return step;
            }

            string sourceUri = parameter as string;
            if (!string.IsNullOrEmpty(sourceUri))
            {
                int index = FindStep(sourceUri, -1L);
                return index >= 0 ? navigationSteps[index] : new NavigationStep(sourceUri, null);
            }

            if (parameter is NavigationSourceType)
            {
                return new NavigationStep(NavigationSourceName.NavigationPageTypeName, null, (long)(NavigationSourceType)parameter, null);
            }

            return null;
        }

        /// <summary>
        /// Closes a step that leaves the list, unless a wizard host closes its steps itself.
        /// </summary>
        private void CloseStep(INavigationStep step)
        {
            INavigationStepController controller = step.ViewModel as INavigationStepController;
            if (controller != null && NavigationHostController == null)
            {
                controller.Close(step);
            }
        }

        private INavigationStep StepAt(int index)
        {
            return index >= 0 && index < navigationSteps.Count ? navigationSteps[index] : null;
        }
    }
}
