using System;
using System.Windows;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// One place that navigation can go to: the page named by its type's full name (SourceUri)
    /// and, for a page that hosts several wizards, which of them (SourceId). The page is created
    /// the first time it is asked for; its view model is the given one, else the page's data
    /// context.
    /// </summary>
    public class NavigationStep : INavigationStep
    {
        private readonly object viewModel;
        private FrameworkElement sourceElement;

        /// <summary>
        /// A step to the page sourceUri, titled title in a navigation bar.
        /// </summary>
        public NavigationStep(string sourceUri, string title)
            : this(sourceUri, title, -1L, null)
        {
        }

        /// <summary>
        /// A step to the page sourceUri (its wizard sourceId, -1 for none), titled title, with
        /// viewModel as its view model when the page doesn't bring one.
        /// </summary>
        public NavigationStep(string sourceUri, string title, long sourceId, object viewModel)
        {
            SourceUri = sourceUri;
            Title = title;
            SourceId = sourceId;
            this.viewModel = viewModel;
            IsEnabled = true;
        }

        /// <summary>The data handed to the page (such as the plan to edit).</summary>
        public object UserData { get; set; }

        /// <summary>The full name of the page's type.</summary>
        public string SourceUri { get; private set; }

        /// <summary>Which wizard a page that hosts several shows; -1 for none.</summary>
        public long SourceId { get; private set; }

        /// <summary>
        /// The page, created from SourceUri on first use; null when the step names no page.
        /// </summary>
        public FrameworkElement SourceElement
        {
            get
            {
                if (sourceElement == null && !string.IsNullOrEmpty(SourceUri))
                {
                    Type pageType = Type.GetType(SourceUri, true);
                    sourceElement = (FrameworkElement)Activator.CreateInstance(pageType);
                }
                return sourceElement;
            }
        }

        /// <summary>
        /// The page's view model: the one given, else the data context of the page once it has
        /// been created.
        /// </summary>
        public object ViewModel
        {
            get { return viewModel ?? (sourceElement == null ? null : sourceElement.DataContext); }
        }

        /// <summary>The page of the user manual that the help opens for this step.</summary>
        public string UserManualName
        {
            get
            {
                IHelpContextController help = ViewModel as IHelpContextController;
                return help == null ? null : help.UserManualName;
            }
        }

        /// <summary>The wizard page that the step opens at (0 for the first).</summary>
        public int TargetPageIndex { get; set; }

        /// <summary>Whether the navigation bar leaves the step out.</summary>
        public bool IsHidden { get; set; }

        /// <summary>Whether the step can be chosen in the navigation bar.</summary>
        public bool IsEnabled { get; set; }

        /// <summary>The step's title in the navigation bar.</summary>
        public string Title { get; set; }

        /// <summary>The step's tooltip in the navigation bar.</summary>
        public string ToolTip { get; set; }
    }
}
