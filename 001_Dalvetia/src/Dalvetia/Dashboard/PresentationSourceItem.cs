using System;
using System.Windows.Media;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// A choice that a page lists (a schedule, a week of the month, a day of the week): the value
    /// it stands for, as the enum value and as an int, with its text, tooltip and images, and
    /// whether it is checked.
    /// </summary>
    public class PresentationSourceItem : ModelBase
    {
        private bool isChecked;

        /// <summary>
        /// The choice of the enum value id.
        /// </summary>
        public PresentationSourceItem(Enum id)
        {
            Value = id;
            ID = Convert.ToInt32(id);
        }

        /// <summary>
        /// The choice of the enum value id, titled title.
        /// </summary>
        public PresentationSourceItem(Enum id, string title)
            : this(id)
        {
            Title = title;
        }

        /// <summary>
        /// The value that the choice stands for.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// The enum value that the choice stands for (a schedule's JobType).
        /// </summary>
        public Enum Value { get; private set; }

        /// <summary>
        /// The choice's text.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The choice's tooltip.
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// The choice's image.
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// The choice's image while it is not chosen.
        /// </summary>
        public ImageSource ImageInactive { get; set; }

        /// <summary>
        /// Whether the choice is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }
    }
}
