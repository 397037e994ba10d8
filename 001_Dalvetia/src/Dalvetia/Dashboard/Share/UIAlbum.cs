/*
 * A bindable album choice: each setter stores its value and raises PropertyChanged with the
 * property's name, even when the value is unchanged.
 */
using System;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Share
{
    public class UIAlbum : ViewModelBase
    {
        /// <summary>
        /// Defaults to true, so a fresh instance describes creating a new album until set
        /// otherwise.
        /// </summary>
        private bool isCreateNewAlbum = true;
        public bool IsCreateNewAlbum
        {
            get { return isCreateNewAlbum; }
            set
            {
                isCreateNewAlbum = value;
                // The string must match the property name exactly, or bound views will not
                // refresh.
                OnPropertyChanged("IsCreateNewAlbum");
            }
        }
        private string albumName = String.Empty;
        public string AlbumName
        {
            get { return albumName; }
            set
            {
                albumName = value;
                OnPropertyChanged("AlbumName");
            }
        }
        private string albumComment = string.Empty;
        public string AlbumComment
        {
            get { return albumComment; }
            set
            {
                albumComment = value;
                OnPropertyChanged("AlbumComment");
            }
        }
        /// <summary>
        /// Starts null, and nothing in this class ties it to IsCreateNewAlbum.
        /// </summary>
        private Dalvetia.Dashboard.Contract.DataItem.Album relatedAlbum;
        public Dalvetia.Dashboard.Contract.DataItem.Album RelatedAlbum
        {
            get { return relatedAlbum; }
            set
            {
                relatedAlbum = value;
                OnPropertyChanged("RelatedAlbum");
            }
        }
    }
}
