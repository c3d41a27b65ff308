using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// The picture helper that Media's mobile media query makes thumbnails with, which no part holds:
    /// it opens a picture (false while the file can't be read yet) and writes a copy reduced to fit
    /// the given size as JPEG. The files are opened through System.IO, which finds this program's paths.
    /// </summary>
    public class ImageClass
    {
        private Image srcImage;

        public bool OpenSrcImage(string path)
        {
            try
            {
                using (FileStream file = File.OpenRead(path))
                using (Image image = Image.FromStream(file))
                {
                    srcImage = new Bitmap(image);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void GetReducedImage(int width, int height, string path)
        {
            double scale = Math.Min(1.0, Math.Min((double)width / srcImage.Width, (double)height / srcImage.Height));
            using (Bitmap reduced = new Bitmap(srcImage, Math.Max(1, (int)(srcImage.Width * scale)), Math.Max(1, (int)(srcImage.Height * scale))))
            {
                using (FileStream file = File.Create(path))
                {
                    reduced.Save(file, ImageFormat.Jpeg);
                }
            }
        }
    }
}
