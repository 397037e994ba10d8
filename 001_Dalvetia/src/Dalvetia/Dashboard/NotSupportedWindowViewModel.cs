/*
 * Holds the title, body and optional read-more link of a not-supported notice for binding; each
 * property setter raises PropertyChanged only when the value actually changes.
 */
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard
{
    public class NotSupportedWindowViewModel : ViewModelBase
    {
        private string _title;
        private string _body;
        private string _url;
        private bool _isUrlShow;

        /// <summary>
        /// Leaves every field at its default: null strings and IsUrlShow false.
        /// </summary>
        public NotSupportedWindowViewModel()
        {

        }

        public NotSupportedWindowViewModel(string title, string body, string url)
        {
            Title = title;
            Body = body;
            ReadMoreUrl = url;
            // IsUrlShow is derived only here, so setting ReadMoreUrl later does not update it; a
            // null or empty url hides the link.
            if (string.IsNullOrEmpty(url))
            {
                IsUrlShow = false;
            }
            else
            {
                IsUrlShow = true;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                // String inequality compares by value, so assigning an equal string raises no
                // notification.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string Body
        {
            get
            {
                return _body;
            }
            set
            {
                if (_body != value)
                {
                    _body = value;
                    OnPropertyChanged("Body");
                }
            }
        }

        public string ReadMoreUrl
        {
            get
            {
                return _url;
            }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    // The notification name must match the property name for bindings on
                    // ReadMoreUrl to refresh.
                    OnPropertyChanged("ReadMoreUrl");
                }
            }
        }

        public bool IsUrlShow
        {
            get
            {
                return _isUrlShow;
            }
            set
            {
                if (_isUrlShow != value)
                {
                    _isUrlShow = value;
                    OnPropertyChanged("IsUrlShow");
                }
            }
        }
    }
}
