/*
 * Holds per-site flags for blocking and auto-save, plus a check interval that starts at 60 minutes
 * and can be changed only from inside the class.
 */
namespace BackItUp.Sns
{
    public class SnsSetting
    {
        private bool isBlocked;
        public bool IsBlocked
        {
            get { return isBlocked; }
            set { isBlocked = value; }
        }

        private bool isAutoSave;
        public bool IsAutoSave
        {
            get { return isAutoSave; }
            set { isAutoSave = value; }
        }

        private int checkIntervalMinutes = 60;
        public int CheckIntervalMinutes
        {
            get { return checkIntervalMinutes; }
            private set { checkIntervalMinutes = value; }
        }
    }
}
