/*
 * When run, this work task opens a session with a timeout taken from the MobileHttpTimeout
 * setting, calls GetDASInfo on it, and only after that passes on to the base PerformTask.
 */
using UserDataCollection;
namespace Dalvetia.Dashboard {
    public class GetDASInfoTask : WorkTask {

        public GetDASInfoTask()
            : base("DalvetiaGetDASInfo") {

        }

        protected override void PerformTask(object param) {
            int sec = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out sec);
            DalvetiaSession session = new DalvetiaSession(sec);
            session.GetDASInfo();
            base.PerformTask(param);
        }
    }
}
