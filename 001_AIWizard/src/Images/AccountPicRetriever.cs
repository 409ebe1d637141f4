using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace AI_Wizard.Images
{
    /// <summary>
    /// Reads the picture out of a Windows account-picture file, which holds a small and a
    /// 448-pixel image one after the other.
    /// </summary>
    public static class AccountPicRetriever
    {
        /// <summary>
        /// Decodes every JPEG or PNG embedded in the file and returns the 448-pixel one, else the
        /// widest; throws when the file holds none, so the caller falls back to its own picture.
        /// </summary>
        public static BitmapImage GetBitmapImage448(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            BitmapImage picture = null;

            for (int i = 0; i + 4 <= data.Length && (picture == null || picture.PixelWidth != 448); ++i)
            {
                bool isJpeg = data[i] == 0xFF && data[i + 1] == 0xD8 && data[i + 2] == 0xFF;
                bool isPng = data[i] == 0x89 && data[i + 1] == 'P' && data[i + 2] == 'N' && data[i + 3] == 'G';
                if (!isJpeg && !isPng)
                    continue;

                try
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = new MemoryStream(data, i, data.Length - i);
                    image.EndInit();

                    if (picture == null || image.PixelWidth > picture.PixelWidth)
                        picture = image;
                }
                catch (Exception) { }
            }

            if (picture == null)
                throw new InvalidDataException("No picture in " + path);

            picture.Freeze();
            return picture;
        }
    }
}
