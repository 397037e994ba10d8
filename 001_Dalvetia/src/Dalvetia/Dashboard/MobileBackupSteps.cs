namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The screens of the mobile backup page, which MobileBackupViewModel.Step selects.
    /// </summary>
    public enum MobileBackupSteps
    {
        /// <summary>The sign-in form.</summary>
        Login,

        /// <summary>The form that creates an account.</summary>
        Register,

        /// <summary>Sign-in and account creation side by side.</summary>
        LoginRegister,

        /// <summary>Signed in, with no phone plan yet: how to make one on the phone.</summary>
        LoginSuccess,

        /// <summary>The phone's backup plans.</summary>
        BackupPlan,

        /// <summary>The signed-in account (MobileBackup.AccountDetails).</summary>
        AccountDetail
    }
}
