using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telnenia.Norrevan.PhotoView2.Models
{
    public static class ScreenShot
    {
        /// <summary>
        /// Renders the element's current frame at its displayed size times scale and encodes it as
        /// a JPEG of the given quality (1-100).
        /// </summary>
        public static byte[] GetScreenShot(MediaElement element, double scale, int quality)
        {
            var width = (int) Math.Round(element.ActualWidth * scale);
            var height = (int) Math.Round(element.ActualHeight * scale);

            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            }

            // The capture player is kept nearly transparent on screen; the frame is taken opaque.
            var opacity = element.Opacity;
            element.Opacity = 1;
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            element.Opacity = opacity;

            var encoder = new JpegBitmapEncoder { QualityLevel = quality };
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
