using System.Drawing;
using System.IO;

namespace Altavan.Library.StructuredStorage
{
    /// <summary>
    /// A structured storage (OLE compound) file such as a family file, read through OpenMcdf when constructed.
    /// IsInitialized is false when the file can't be opened as one.
    /// </summary>
    public class Storage
    {
        /// <summary>The stream of a family file that holds its thumbnail.</summary>
        public const string PreviewStreamName = "RevitPreview4.0";

        public Storage(string fileName)
        {
            try
            {
                using (var root = OpenMcdf.RootStorage.OpenRead(fileName))
                {
                    byte[] preview = null;
                    OpenMcdf.CfbStream stream;
                    if (root.TryOpenStream(PreviewStreamName, out stream))
                    {
                        using (stream)
                        using (var copy = new MemoryStream())
                        {
                            stream.CopyTo(copy);
                            preview = copy.ToArray();
                        }
                    }
                    ThumbnailImage = new ThumbnailImage(preview);
                    IsInitialized = true;
                }
            }
            catch (IOException) { }
            catch (OpenMcdf.FileFormatException) { }
        }

        public bool IsInitialized { get; }

        public ThumbnailImage ThumbnailImage { get; }
    }

    /// <summary>
    /// The thumbnail stream of a family file: a header, then a PNG image.
    /// </summary>
    public class ThumbnailImage
    {
        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        readonly byte[] _data;

        internal ThumbnailImage(byte[] data) { _data = data; }

        /// <summary>
        /// The image that follows the header, or null when the file has no thumbnail.
        /// </summary>
        public Image GetPreviewAsImage()
        {
            if (_data == null) return null;
            for (int i = 0; i + PngSignature.Length <= _data.Length; i++)
            {
                int k = 0;
                while (k < PngSignature.Length && _data[i + k] == PngSignature[k]) k++;
                if (k < PngSignature.Length) continue;
                using (var ms = new MemoryStream(_data, i, _data.Length - i))
                using (var png = Image.FromStream(ms))
                {
                    return new Bitmap(png);
                }
            }
            return null;
        }
    }
}
