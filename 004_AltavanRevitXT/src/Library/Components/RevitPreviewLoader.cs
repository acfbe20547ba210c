/*
 * Reads the preview thumbnail of a structured-storage file as an image; returns false, with the
 * image left null, when the storage fails to initialize.
 */
using Altavan.Library.StructuredStorage;
using System.Drawing;

namespace Altavan.RevitXT.Library.Components
{
    /// <summary>
    /// RevitPreviewLoader
    /// </summary>
    public class RevitPreviewLoader
    {
        public static bool LoadPreview(string fileName, out Image bmp)
        {
            Storage st = new Storage(fileName);
            bmp = null;
            if (!st.IsInitialized)
                return false;

            bmp = st.ThumbnailImage.GetPreviewAsImage();
            return true;
        }
    }
}
