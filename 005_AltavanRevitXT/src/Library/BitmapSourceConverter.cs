/*
 * Converts a GDI+ Bitmap to a WPF BitmapSource by taking an HBITMAP from it and wrapping the whole
 * image, with no palette and default size options.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Altavan.RevitXT.Library
{
    public static class BitmapSourceConverter
    {
        public static BitmapSource ConvertFromImage(Bitmap image)
        {

            return Imaging.CreateBitmapSourceFromHBitmap(
                image.GetHbitmap(),
                System.IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
