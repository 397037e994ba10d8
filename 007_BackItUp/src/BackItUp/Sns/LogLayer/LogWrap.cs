/*
 * Wraps LogAPI behind an initialization flag: Init opens the user log file once, using
 * ApplicationName and LogFileName, then SetUserLog forwards messages and Uninit closes the log.
 * Set ApplicationName and LogFileName before Init, because CreateUserLogFile reads them only at
 * that moment. Any exception thrown while opening is swallowed and leaves IsInited false, so
 * SetUserLog and CloseLog then skip LogAPI.
 */
#region New Using Block
using System;
using System.Runtime;
#endregion

namespace BackItUp.Sns.LogLayer
{
    public class LogWrap
    {
        #region Local Variables
        private const string SNS_LOG_TAG = "SNS log";
        private string applicationName = "Dalvetia Dashboard";
        private string logFileName = string.Empty;
        private bool isNeedAppendLog = true;
        private bool isInited = false;
        
        #endregion

        #region Constructor
        public LogWrap()
        {
        }

        #endregion

        #region Properties
        public string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        public string LogFileName
        {
            get { return logFileName; }
            set { logFileName = value; }
        }

        public bool IsNeedAppendLog
        {
            get { return isNeedAppendLog; }
            set { isNeedAppendLog = value; }
        }

        public bool IsInited
        {
            get { return isInited; }
            // Only CreateUserLogFile assigns this, using the boolean LogAPI returns.
            private set { isInited = value; }
        }

        #endregion
    
        #region Public Method

        public void Init()
        {
            CreateUserLogFile();
        }

        public void Uninit()
        {
            CloseLog();
        }
        #endregion

        #region Private Method

        private bool CreateUserLogFile()
        {
            // Once initialized, further Init calls do nothing. A failed open can be retried by
            // calling Init again.
            if (!IsInited)
            {
                try
                {
                    IsInited = LogAPI.CreateUserLogFile(ApplicationName, LogFileName);
                }
                catch (Exception)
                {
                }
            }
            return IsInited;
        }

        private bool CloseLog()
        {
            bool closeLogResult = false;
            // Closing is attempted only after a successful open. Otherwise the result stays false.
            if (IsInited)
            {
                // IsNeedAppendLog is handed to LogAPI at close time, so changing it anytime before
                // Uninit takes effect.
                closeLogResult = LogAPI.CloseLog(IsNeedAppendLog);
            }
            return closeLogResult;
        }
        
        public int SetUserLog(string message, string sourceFile, int lineNumber, bool bAddTimeStamp)
        {
            // -100 is what callers get back when the log was never opened; otherwise LogAPI's own
            // return value is passed through.
            int writeResult = -100;
            if (IsInited)
            {
                writeResult = LogAPI.SetUserLog(message, sourceFile, lineNumber, bAddTimeStamp);
            }
            return writeResult;
        }
        #endregion
    }
}
