using Dalvetia.Dashboard.SNSBLL;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.Share
{
    /// <summary>
    /// The sign-in by password of SNSAnotherLoginView: it asks the view to close (RequestClose),
    /// which then hands it the password that the user typed.
    /// </summary>
    internal class SNSAnotherLoginViewModel : ViewModelBase, IRequestCloseViewModel
    {
        /// <summary>
        /// Raised when the view is to close.
        /// </summary>
        public event RequestCloseEventHandler RequestClose;

        /// <summary>
        /// The password that the user typed, set by the view as it closes.
        /// </summary>
        public string Password { get; set; }
    }
}
