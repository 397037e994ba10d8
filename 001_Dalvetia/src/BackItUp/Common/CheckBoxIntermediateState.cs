using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace BackItUp.Common
{
    /// <summary>
    /// CheckBox that toggles on mouse down and leaves the indeterminate state as checked
    /// </summary>
    public class CheckBoxIntermediateState : CheckBox
    {
        /// <summary>
        /// Set on every mouse press and never cleared here; the caller must reset it.
        /// </summary>
        bool isClicked;

        public bool IsClicked
        {
            get { return isClicked; }
            set { isClicked = value; }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Marking the event handled stops the base CheckBox click logic, so this toggle is the
            // only state change.
            e.Handled = true;
            IsClicked = true;
            this.Focus();
            // Indeterminate (null) always goes to checked; otherwise the value flips, so the mouse
            // never produces the null state.
            if (this.IsChecked == null)
                this.IsChecked = true;
            else
                this.IsChecked = !this.IsChecked;
        }
        /// <summary>
        /// called from key handler and sets checkbox value
        /// </summary>
        public void SetCheckValue()
        {
            this.Focus();
            // Same toggle rule as the mouse path, for keyboard use.
            if (this.IsChecked == null)
                this.IsChecked = true;
            else
                this.IsChecked = !this.IsChecked;

        }
    }
}
