using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.FivePointStar
{
    /// <summary>
    /// One star of the rating: its number (1 to 5) and whether it is lit.
    /// </summary>
    public class ItemModel : ModelBase
    {
        private bool isSelected;

        /// <summary>The star's number, 1 for the first.</summary>
        public int Id { get; set; }

        /// <summary>Whether the star is lit.</summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
