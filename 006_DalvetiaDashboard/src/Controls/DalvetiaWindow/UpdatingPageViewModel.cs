/*
 * Backs a download-progress page through data binding. Four text properties raise change
 * notification under their own names, and three commands are built on first read and then reused.
 * Init fills the texts, one from a string resource and the rest with fixed values, while each
 * command handler only shows a message box.
 */
using Ellemex.BackItUp.ViewModels;
using System.Windows.Input;
using Ellemex.BackItUp.Commands;
using System.Windows.Controls;
using System.Windows;

namespace Dalvetia.Dashboard.Controls.DalvetiaWindow
{
    public class UpdatingPageViewModel:ViewModelBase
    {
        #region define
        /// <summary>
        /// Backing fields for the bound properties; write them only through the properties so bound
        /// controls are notified of the change.
        /// </summary>
        private string _downLoadingSpeed;
        private string _downloadingStatus;
        private string _downloadingDesc;
        private string _opertionText;
        private ICommand _confirmCommand;
        private ICommand _denyCommand;
        private ICommand _pauseCommand;
        #endregion

        #region Method

        #region Presentation
        public void UpdateBeginWindowViewModel()
        {

        }

        /// <summary>
        /// 下载速度显示
        /// </summary>
        public string DownLoadingSpeed
        {
            get { return _downLoadingSpeed; }
            set
            {
                _downLoadingSpeed = value;
                // The literal must match the property name exactly; a rename that misses it leaves
                // bound controls showing stale text.
                this.OnPropertyChanged("DownLoadingSpeed");
            }
        }
        
        /// <summary>
        /// 下载状态
        /// </summary>
        public string DownloadingStatus
        {
            get { return _downloadingStatus; }
            set
            {
                _downloadingStatus = value;
                this.OnPropertyChanged("DownloadingStatus");
            }
        }
        
        /// <summary>
        /// 详细显示
        /// </summary>
        public string DownloadingDesc
        {
            get { return _downloadingDesc; }
            set
            {
                _downloadingDesc = value;
                this.OnPropertyChanged("DownloadingDesc");
            }
        }
        
        /// <summary>
        /// 操作行为
        /// </summary>
        public string OpertionText
        {
            get { return _opertionText;}
            set
            {
                _opertionText = value;
                this.OnPropertyChanged("OpertionText");
            }
        }
        #endregion

        #region Command
        public ICommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    // Built once on first read and cached, so every binding gets the same
                    // instance; CanExcute, passed as the can-execute callback, decides whether it
                    // is enabled. The other two commands follow the same pattern.
                    _confirmCommand = new DelegateCommand<object>(
                        OnConfirmCommand,  CanExcute);
                }
                return _confirmCommand;
            }
        }

        public ICommand DenyCommand
        {
            get 
            {
                if (_denyCommand == null)
                {
                    _denyCommand = new DelegateCommand<object>(
                        OnDenyCommand, CanExcute);
                }
                return _denyCommand;
            }
        }
        
        public ICommand PauseCommand
        {
            get
            {
                if (_pauseCommand == null)
                {
                    _pauseCommand = new DelegateCommand<object>(
                        OnPauseCommand, CanExcute);
                }
                return _pauseCommand; 
            }
        }
        #endregion

        #region response
        private void OnConfirmCommand(object parameter)
        {
            // Each handler ignores its parameter and only shows a fixed message box.
            MessageBox.Show("confirm cancel");
        }

        private void OnDenyCommand(object parameter)
        {
            MessageBox.Show("don't cancel");
        }

        private void OnPauseCommand(object parameter)
        {
            MessageBox.Show("Pause");
        }
        #endregion

        public void Init(Application app)
        {
            // The caption is looked up by key through DalvetiaWindowViewModel.LoadString with the
            // given application. The remaining three values are fixed text, and each assignment
            // goes through its property so the view refreshes.
            OpertionText = DalvetiaWindowViewModel.LoadString(app, "IDS_CANCEL_ACTIVITY");
            DownLoadingSpeed = "4.3Mb/s";
            DownloadingStatus = "Downloading 3.8 MB";
            DownloadingDesc = "Downloading and installing the latest revision of Dashboard 2 software, 1.1.03";
        }
        #endregion
    }
}
