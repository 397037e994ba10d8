/*
 * Decides in a WPF multi-binding whether an album item counts as selected, and returns a bool.
 * With the parameter "New", one bound value is expected, and it is selected when it is a UIAlbum
 * flagged IsCreateNewAlbum. With any other parameter, two values are expected, and the item is
 * selected when its RelatedAlbum is the very Album object passed second. ConvertBack turns the
 * value back into a fresh UIAlbum.
 */
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Share;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using Utilities.Log;

namespace Dalvetia.Dashboard.Converter
{
    class SelectAlbumConverter : IMultiValueConverter
    {
        private const String CATEGORY_NEW = "New";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool ret = false;
            string category = parameter as string;
            UIAlbum album = null;

            try
            {
                // The compare ignores case, so "new" also matches. A null parameter compares
                // unequal and falls to the two-value branch.
                if (String.Compare(category, CATEGORY_NEW, true) == 0)
                {
                    if (1 == values.Length)
                    {
                        album = values[0] as UIAlbum;
                        if (album != null && album.IsCreateNewAlbum)
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    if (2 == values.Length)
                    {
                        album = values[0] as UIAlbum;
                        Album selectedAlbum = values[1] as Album;

                        // This is reference equality, so an equal but separate Album instance does
                        // not count as selected.
                        if (album != null && album.RelatedAlbum != null && selectedAlbum != null && Object.ReferenceEquals(album.RelatedAlbum, selectedAlbum))
                        {
                            ret = true;
                        }
                    }
                }
            }
            catch
            {
            }      

            // Any exception, or a value count that does not fit the chosen branch, leaves the
            // result false.
            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            object[] resutl = new object[1];

            try
            {
                PropertyInfo info = null;

                foreach (Type t in targetTypes)
                {
                    if (t == typeof(UIAlbum))
                    {
                        // Only the first UIAlbum target type gets an instance. Its
                        // IsCreateNewAlbum takes the bound value only if that property exists and
                        // is writable.
                        resutl[0] = Activator.CreateInstance(t);

                        info = t.GetProperty("IsCreateNewAlbum");

                        if (null != info && info.CanWrite)
                        {
                            info.SetValue(resutl[0], value, null);
                        }

                        break;
                    }
                }

                // If no target type is UIAlbum, a default UIAlbum still fills the single slot.
                if (resutl[0] == null)
                {
                    resutl[0] = Activator.CreateInstance(typeof(UIAlbum));
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("SelectAlbumConverter ConvertBack exception message: {0}", ex.ToString());
            }

            return resutl;
        }
    }
}
