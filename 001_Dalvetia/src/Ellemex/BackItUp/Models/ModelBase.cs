using System;
using System.ComponentModel;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// The base of the dashboard's models (the home page's tiles, the settings): change
    /// notification for bindings. Serializable, as the settings are written to their file.
    /// </summary>
    [Serializable]
    public abstract class ModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property's value changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells bindings that the named property changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
