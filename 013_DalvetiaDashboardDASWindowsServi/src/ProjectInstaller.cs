/*
 * Registers the service to run as LocalSystem and start automatically, under the same name
 * DASWindowsService uses at runtime.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Dalvetia.Dashboard.DASWindowsService
{
    /// <summary>
    /// RunInstaller(true) lets install tools such as InstallUtil discover this class.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;

        private ServiceProcessInstaller DASWindowsServiceProcessInstaller;
        private ServiceInstaller DASWindowsServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DASWindowsServiceProcessInstaller = new ServiceProcessInstaller();
            DASWindowsServiceInstaller = new ServiceInstaller();
            DASWindowsServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            DASWindowsServiceProcessInstaller.Password = null;
            DASWindowsServiceProcessInstaller.Username = null;
            DASWindowsServiceInstaller.ServiceName = DASWindowsService.DASWindowsServiceName;
            DASWindowsServiceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { DASWindowsServiceProcessInstaller, DASWindowsServiceInstaller});
        }
    }
}
