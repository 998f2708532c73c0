/*
 * Makes a JPEG copy of an image scaled to fit a box, keeping its aspect ratio and drawing it onto
 * a white 24-bit canvas, so any transparency becomes white.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

public class ImgHelper
{
    /// <summary>Writes dst as a JPEG of src scaled to fit maxWidth x maxHeight (paths relative to the current page).</summary>
    public static void MakeSmallImg(string src, string dst, int maxWidth, int maxHeight)
    {
        HttpServerUtility server = HttpContext.Current.Server;
        string dstPath = server.MapPath(dst);
        Directory.CreateDirectory(Path.GetDirectoryName(dstPath));
        using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(server.MapPath(src))))
        using (Image img = Image.FromStream(ms))
        {
            // r is capped at 1, so small images are never enlarged: 800x600 into 200x200 gives
            // min(0.25, 0.333) = 0.25, a 200x150 result.
            double r = Math.Min(1.0, Math.Min((double)maxWidth / img.Width, (double)maxHeight / img.Height));
            int w = Math.Max(1, (int)(img.Width * r)), h = Math.Max(1, (int)(img.Height * r));
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, w, h);
                bmp.Save(dstPath, ImageFormat.Jpeg);
            }
        }
    }
}
