/*
 * Event data that hands a ViewModelBase to close-request handlers; the constructor sets it through
 * the property, which stays writable afterwards.
 */
using System;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.SNSBLL
{
    /// <summary>
    /// RequestCloseEventArgs class
    /// 
    /// </summary>
    public class RequestCloseEventArgs : EventArgs
    {
        private ViewModelBase viewModel;

        public RequestCloseEventArgs(ViewModelBase viewModel)
        {
            this.ViewModel = viewModel;
        }

        public ViewModelBase ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }
    }
}
