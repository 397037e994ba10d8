/*
 * Code-behind for a WPF user control whose constructor just loads the layout defined in its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;
using Dalvetia.Dashboard.Controls;
namespace Dalvetia.Dashboard
{
	/// <summary>
	/// Interaction logic for RestorePlanListUserControl.xaml
	/// </summary>
	public partial class RestorePlanListUserControl : UserControl
	{
	#region PUBLIC CONSTRUCTORS

		public RestorePlanListUserControl()
		{
			// Builds the XAML-defined element tree; named elements stay null until this call runs.
			InitializeComponent();
		}
	#endregion
	}
}
