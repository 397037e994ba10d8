using System;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// A running job of the engine asks the dashboard to show a dialog; the answer goes back
    /// through INBInstanceManagerWrapper.SetMessageReturnResult.
    /// </summary>
    public class ShowDialogEventArgs : EventArgs
    {
        /// <summary>
        /// The kinds of dialog a job asks for.
        /// </summary>
        public enum DialogType
        {
        }
    }
}
