/*
 * Holds the text and visibility state bound by an update window and the commands behind its accept
 * and cancel buttons. Init fills the header, subheader and bottom text from application resources
 * according to a display mode and shows or hides the bottom text and accept button. Each bound
 * property raises a change notification by name, so a binding refreshes whenever Init or other
 * code assigns it. Accept moves a DalvetiaUpdateWindow passed as the command parameter into
 * Updating mode, and Cancel closes whatever Window is passed.
 */
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace Dalvetia.Dashboard.Controls.DalvetiaWindow
{
    // Data context
    public class DalvetiaWindowViewModel : ViewModelBase
    {
        private string _bottomText;
        private string _headerTitle;
        private string _subHeaderTitle;
        /// <summary>
        /// Both visibilities start Collapsed, so the bottom text and accept button stay hidden
        /// until Init runs with UpdateBegin.
        /// </summary>
        private Visibility _bottomTextVisibility = Visibility.Collapsed;
        private Visibility _acceptBtnVisibility = Visibility.Collapsed;
        private ICommand _acceptCommand;
        private ICommand _cancelCommand;
        private DisplayMode _displayMode;

        public DalvetiaWindowViewModel()
        {
        }

        public Visibility BottomTextVisibility
        {
            get
            {
                return _bottomTextVisibility;
            }
            set
            {
                _bottomTextVisibility = value;
                // The string must match the property name exactly; a different name would leave
                // bindings to BottomTextVisibility showing the old value.
                OnPropertyChanged("BottomTextVisibility");
            }
        }

        public Visibility AcceptBtnVisibility
        {
            get
            {
                return _acceptBtnVisibility;
            }
            set
            {
                _acceptBtnVisibility = value;
                OnPropertyChanged("AcceptBtnVisibility");
            }
        }

        public string BottomText
        {
            get { return _bottomText; }
            set
            {
                _bottomText = value;
                OnPropertyChanged("BottomText");
            }
        }

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        public string SubHeaderTitle
        {
            get { return _subHeaderTitle; }
            set
            {
                _subHeaderTitle = value;
                OnPropertyChanged("SubHeaderTitle");
            }
        }

        public DisplayMode Mode
        {
            get { return _displayMode; }
            set { _displayMode = value; }
        }

        public ICommand AcceptCommand
        {
            get
            {
                // The command is built on first access and then cached, so every binding and
                // caller gets the same instance.
                if (_acceptCommand == null)
                    _acceptCommand = new DelegateCommand<object>(OnAcceptCommand, CanExcute);
                return _acceptCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand<object>(OnCancelCommand, CanExcute);
                return _cancelCommand;
            }
        }

        /// <summary>
        /// The command parameter is expected to be the window itself; a null parameter or any other
        /// type makes the command do nothing. Setting the window's Mode is how the view is switched
        /// into the updating state.
        /// </summary>
        protected virtual void OnAcceptCommand(object parameter)
        {
             DalvetiaUpdateWindow view = parameter as DalvetiaUpdateWindow;

            if (view != null)
            {
                view.Mode = DisplayMode.Updating;

            }
        }

        protected virtual void OnCancelCommand(object parameter)
        {
            // Any parameter that is not a Window, including null, is ignored.
            Window view = parameter as Window;
            if (view != null)
            {
                view.Close();
            }
        }

        /// <summary>
        /// Returns the resource's text, or the key itself when app is null, the key is not found,
        /// or one of the caught exceptions is thrown. For example, LoadString(null,
        /// "IDS_UPDATE_HEADERTITLE") returns "IDS_UPDATE_HEADERTITLE", so a missing resource shows
        /// its key instead of blank text.
        /// </summary>
        public static string LoadString(Application app, string resource)
        {
            try
            {
                if (app != null)
                {
                    // TryFindResource returns null rather than throwing for a missing key, which
                    // guards the FindResource call below.
                    if (app.TryFindResource(resource) != null)
                    {
                        object res = app.FindResource(resource);
                        return res.ToString();
                    }
                }

            }
            catch (ResourceReferenceKeyNotFoundException)
            {

            }
            catch (ArgumentNullException)
            {

            }
            return resource;
        }

        /// <summary>
        /// Only UpdateBegin sets BottomText and shows the bottom text and accept button. Updating
        /// and UpdateComplete hide both and leave BottomText at its earlier value, and any other
        /// mode changes nothing. Init does not assign Mode.
        /// </summary>
        public void Init(Application app, DisplayMode mode)
        {
            switch (mode)
            {
                case DisplayMode.UpdateBegin:
                    HeaderTitle = LoadString(app, "IDS_UPDATE_HEADERTITLE");
                    SubHeaderTitle = LoadString(app, "IDS_TERMS_SUB_TITLE");
                    BottomText = LoadString(app, "IDS_ACCEPT_AND_INSTALL");
                    BottomTextVisibility = Visibility.Visible;
                    AcceptBtnVisibility = Visibility.Visible;
                    break;
                case DisplayMode.Updating:
                    HeaderTitle = LoadString(app, "IDS_UPDATE_HEADERTITLE");
                    SubHeaderTitle = LoadString(app, "IDS_UPDATING_SUB_TITLE");
                    BottomTextVisibility = Visibility.Collapsed;
                    AcceptBtnVisibility = Visibility.Collapsed;
                    break;
                case DisplayMode.UpdateComplete:
                    HeaderTitle = LoadString(app, "IDS_UPDATE_HEADERTITLE");
                    SubHeaderTitle = LoadString(app, "IDS_SUBTITLE_INSTALL_COMPLETE");
                    BottomTextVisibility = Visibility.Collapsed;
                    AcceptBtnVisibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }
    }
}
