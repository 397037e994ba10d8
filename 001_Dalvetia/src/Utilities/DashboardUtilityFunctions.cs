using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BackItUp.Common;

namespace Utilities
{
    /// <summary>
    /// The members of the UtilityFunctions API that need WPF or the dashboard itself: its images,
    /// its tooltips and the graphics tier. They stand in the dashboard, so that the Utilities
    /// library stays free of WPF.
    /// </summary>
    public static partial class DashboardUtilityFunctions
    {
        /// <summary>
        /// The dashboard's image named fileName (from its Resources/Images folder), or null when
        /// it has no such image.
        /// </summary>
        public static object LoadResource(string fileName)
        {
            try
            {
                var image = new BitmapImage(new Uri("pack://application:,,,/Dalvetia.Dashboard;component/Resources/Images/" + fileName, UriKind.Absolute));
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("LoadResource({0}): {1}", fileName, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Has the Windows shell make the thumbnail of a video (so that the shell's thumbnail
        /// cache holds it), and saves it as a PNG file at thumbnailPath unless that is empty.
        /// </summary>
        public static ThumbnailFailedReason CreateVideoThumbnail(string videoPath, string thumbnailPath)
        {
            if (!File.Exists(videoPath))
            {
                return ThumbnailFailedReason.FileNotExist;
            }

            try
            {
                IShellItemImageFactory factory;
                SHCreateItemFromParsingName(videoPath, IntPtr.Zero, typeof(IShellItemImageFactory).GUID, out factory);
                IntPtr bitmap;
                if (factory.GetImage(new ThumbnailSize { Width = 256, Height = 256 }, ThumbnailOnly, out bitmap) != 0)
                {
                    return ThumbnailFailedReason.FailToCreate;
                }

                try
                {
                    if (!string.IsNullOrEmpty(thumbnailPath))
                    {
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(Imaging.CreateBitmapSourceFromHBitmap(bitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions())));
                        using (FileStream stream = File.Create(thumbnailPath))
                        {
                            encoder.Save(stream);
                        }
                    }
                }
                finally
                {
                    DeleteObject(bitmap);
                }

                return ThumbnailFailedReason.None;
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("CreateVideoThumbnail({0}): {1}", videoPath, ex.Message);
                return ThumbnailFailedReason.Unknown;
            }
        }

        /// <summary>
        /// SIIGBF_THUMBNAILONLY: a thumbnail of the file's content, never its type's icon.
        /// </summary>
        private const int ThumbnailOnly = 0x08;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SHCreateItemFromParsingName(string path, IntPtr bindContext, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, out IShellItemImageFactory item);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);

        [ComImport]
        [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItemImageFactory
        {
            [PreserveSig]
            int GetImage(ThumbnailSize size, int flags, out IntPtr bitmap);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct ThumbnailSize
        {
            public int Width;
            public int Height;
        }

        /// <summary>
        /// A tooltip that shows the text of data's string resource.
        /// </summary>
        public static ToolTip CreateTooltip(ToolTipData data)
        {
            return new ToolTip { Content = UtilityFunctions.LoadString(data.TextId) };
        }

        /// <summary>
        /// The graphics tier of the display (0: no hardware acceleration, 1: partial, 2: full).
        /// </summary>
        public static int RenderingTier()
        {
            return RenderCapability.Tier >> 16;
        }
    }

    /// <summary>
    /// Why CreateVideoThumbnail made no thumbnail (None: it made one).
    /// </summary>
    public enum ThumbnailFailedReason
    {
        /// <summary>The thumbnail was made.</summary>
        None,

        /// <summary>An error that the shell did not tell.</summary>
        Unknown,

        /// <summary>The shell could not make a thumbnail of the file.</summary>
        FailToCreate,

        /// <summary>The video is not there.</summary>
        FileNotExist,
    }
}
