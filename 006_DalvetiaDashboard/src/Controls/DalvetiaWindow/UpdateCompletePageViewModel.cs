/*
 * A dashboard page view model whose Init accepts the WPF application object and has an empty body.
 */
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.Controls.DalvetiaWindow {
	public class UpdateCompletePageViewModel : ViewModelBase {
		public void Init(System.Windows.Application app) {
		}
	}
}
