/*
 * Holds display preferences for a WPF view: a tooltip switch read lazily from an engine
 * IPreferences object, an online-storage flag kept as a dependency property, and a client ID
 * copied from preferences on request. The tooltip value lives in a static cache, so once any
 * instance loads or sets it, every instance reports the same value. IsOnlineStorageEnabled
 * notifies through WPF's property system, while IsToolTipsEnabled raises PropertyChanged itself.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Ellemex.BackItUp.ViewModels;
using Microsoft.Win32;
using NBEngineLib;


namespace BackItUp
{
    public class UIPreferences : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with a default of true, so IsOnlineStorageEnabled reads true until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty IsOnlineStorageEnabledProperty =
            DependencyProperty.Register("IsOnlineStorageEnabled", typeof(bool), typeof(UIPreferences), new UIPropertyMetadata(true));

        /// <summary>
        /// The preferences object may be null; the tooltip getter then cannot load and depends only
        /// on the shared cache.
        /// </summary>
        public UIPreferences(IPreferences nbPreferences)
        {
            this.nbPreferences = nbPreferences;
        }

        /// <summary>
        /// Static, so one cached value serves every UIPreferences instance; null means not loaded
        /// yet.
        /// </summary>
        private static bool? isToolTipsEnabled = null;
        public bool IsToolTipsEnabled
        {
            get
            {
                // Loads only while the cache is empty and a preferences object is present; the
                // engine value must be a boxed bool or null, or the cast throws, and a null result
                // leaves the cache empty so the next get asks again.
                if (isToolTipsEnabled == null && nbPreferences != null)
                {
                    // The global enable state is stored in "ToolTip" field, the same as detail enable/disable state.
                    // But detail enable/disable state will always be saved immediately without no effect.
                    
                    isToolTipsEnabled = (bool?)nbPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TOOLTIPS);
                }
                // A null cache counts as false, so a missing preference disables tooltips.
                return (isToolTipsEnabled != null && (bool)isToolTipsEnabled == true);
            }
            set
            {
                // Only the static cache changes here; nothing is written back to the preferences
                // object.
                isToolTipsEnabled = value;
                this.OnPropertyChanged("IsToolTipsEnabled");
            }
        }

        public bool IsOnlineStorageEnabled
        {
            get { return (bool)GetValue(IsOnlineStorageEnabledProperty); }
            set { SetValue(IsOnlineStorageEnabledProperty, value); }
        }

        private void OnPropertyChanged(string propertyInfo)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyInfo));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region ClientID
        public String ClientID { get; set; }
        #endregion


        #region Methods
        private RegistryKey OpenSubKey(RegistryKey key1, String keyName)
        {
            // Check inpot date
            if (key1 == null)
                return null;

            RegistryKey key2 = null;
            String[] keysName = keyName.Split('\\');

            foreach (String key in keysName)
            {
                key2 = key1.OpenSubKey(key);
                key1 = key2;
                if (key2 == null)
                {
                    key2 = null;
                    break;
                }
            }

            return key2;
        }

        public void LoadFromPreferences(IPreferences nbPreferences)
        {
            // Check input data
            if (nbPreferences == null)
                return;

            // Reads from the argument, not the stored field; a value that is not a string yields
            // null through the as cast.
            ClientID = nbPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_CLIENT_ID) as String;
        }
        #endregion

        private IPreferences nbPreferences;
    }
}
