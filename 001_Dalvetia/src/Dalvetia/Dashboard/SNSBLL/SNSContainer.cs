/*
 * Holds three social-network services (Facebook, Flickr, YouTube) for a WPF view model. At
 * construction, each service's status text, enabled flag and auto-download flag are set from the
 * shared settings singleton. A default collection view over that same list is then exposed for
 * binding. The download and upload lists, and the lookups by site or by site name, all read from
 * the list.
 */
using BackItUp.Sns.UIModel;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Utilities;

namespace Dalvetia.Dashboard.SNSBLL
{
    public sealed class SNSContainer : ViewModelBase
    {
        private ICollectionView servicesView;

        public List<BaseService> Services 
        { 
            get
            { 
                return services;
            }
            set
            {
                services = value;
                OnPropertyChanged("Services");
            }
        }
        /// <summary>
        /// Builds a new filtered list on every read, and no change notification is raised for it
        /// when Services is replaced.
        /// </summary>
        public List<BaseService> DownloadServices { get { return services.Where(o => o.IsDownloadSupported).ToList(); } }
        public List<BaseService> UploadServices { get { return services.Where(o => o.IsUploadSupported).ToList(); } }

        public ICollectionView ServicesView
        {
            get
            {
                return this.servicesView;
            }
            set
            {
                this.servicesView = value;
                this.OnPropertyChanged("ServicesView");
            }
        }

        /// <summary>
        /// This field initialiser runs before the constructor body, so the constructor loop already
        /// sees all three services.
        /// </summary>
        private List<BaseService> services = new List<BaseService>
        {
            new Facebook(null),
            new Flickr(null),
            new YouTube(null)
        };

        public SNSContainer()
        {
            foreach (var service in Services)
            {
                service.Loginname = UtilityFunctions.LoadString("IDS_SHARESAVE_CHECKING_STATUS");
                // YouTube gets no auto-download setting, and a site matching no case keeps its
                // defaults.
                switch (service.SnsSite)
                {
                    case SnsSite.Facebook:
                        service.SetServiceIsEnabled(!SettingsViewModel.Instance.FeturesSettings.IsFacebookFeatureDisabled);
                        service.IsAutoDownload = SettingsViewModel.Instance.SaveSettings.IsAutoDownloadFromFacebook;
                        break;
                    case SnsSite.Flickr:
                        service.SetServiceIsEnabled(!SettingsViewModel.Instance.FeturesSettings.IsFlickrFeatureDisabled);
                        service.IsAutoDownload = SettingsViewModel.Instance.SaveSettings.IsAutoDownloadFromFlickr;
                        break;
                    case SnsSite.Youtube:
                        service.SetServiceIsEnabled(!SettingsViewModel.Instance.FeturesSettings.IsYouTubeFeatureDisabled);
                        break;
                }
            }

            // The view wraps the list present at construction, so assigning Services later leaves
            // ServicesView over the old list.
            ServicesView = CollectionViewSource.GetDefaultView(Services);
        }

        /// <summary>
        /// Linear scan that returns the first service with the given site, or null if none matches.
        /// </summary>
        public BaseService GetService(SnsSite snsSite)
        {
            BaseService service = null;
            foreach(var item in Services)
            {
                if (item.SnsSite == snsSite)
                {
                    service = item;
                    break;
                }
            }
            return service;
        }

        public BaseService GetService(string serviceName)
        {
            BaseService service = null;
            foreach (var item in Services)
            {
                // Case-insensitive match on the enum name, so "youtube" finds SnsSite.Youtube,
                // while a null or unknown name yields null.
                if (String.Compare(serviceName, item.SnsSite.ToString(), true) == 0)
                {
                    service = item;
                    break;
                }
            }
            return service;
        }
    }
}
