using System;
using System.Collections.Generic;
using System.ComponentModel;
using NBEngineLib;
using BackItUp.Common;
namespace BackItUp.Wizard
{
    /// <summary>
    /// Button kinds a page can list in its Buttons map; None stands for no button.
    /// </summary>
    public enum WizardButtonType
    {
        None,
        Back,
        Next,
        Finish,
        Turnoff,
        Browse
    };

    /// <summary>
    /// Normal, Update or Copy: the mode the wizard runs in.
    /// </summary>
    public enum WizardMode
    {
        Normal, Update, Copy
    }
    public enum WizardCustomCommandType
    {
        None,
        Browse,
        
    }

    /// <summary>
    /// This interface is implemented by a Wizard Page.  It provides info to potentially many
    /// groups (such as a wizard host, or a description pane) to display wizard pages neatly.
    /// </summary>
    public interface IWizardPage : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Get the Overview text for this wizard page.
        /// </summary>
        string StepOverview { get; }

        string StepDescription { get; }
        /// <summary>
        /// Get whether this page has been visited.  Get behavior should be defaulted to "false".  Set should store the value.
        /// No view should try to set this value, only read it.
        /// </summary>
        bool IsVisited { get; set; }

        bool IsDataLoaded { get; set; }

        /// <summary>
        /// The page the host moves to when Next is pressed.
        /// </summary>
        WizardPage NextPageID { get; }

        WizardPage CurrentPageId { get; }

        bool SetFocus { get; set; }

        string CurrentPageNumber { get; }

        IWizardHost WizardHost { get; set;  }

        /// <summary>
        /// Load, validate and save return false on failure so the host can stay on the page.
        /// </summary>
        bool LoadData();
        bool ValidateData();

        /// <param name="isExecute">only for finish button</param>
        bool SaveData(bool isExecute);

        /// <summary>
        /// Each page states its own buttons, keyed by kind, so the host draws only those.
        /// </summary>
        Dictionary<WizardButtonType, WizardButtonInfo> Buttons { get; }
    }
}
