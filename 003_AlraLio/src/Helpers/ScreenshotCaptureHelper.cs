using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlraLio.Helpers
{
    internal sealed class ScreenshotCaptureHelper
    {
        /// <summary>
        /// PNG bytes of the element as rendered at the given DPI; null when it cannot be rendered.
        /// </summary>
        public byte[] TakeWndScreenshot(UIElement element, int dpi)
        {
            try
            {
                double scale = dpi / 96d;
                int width = (int)Math.Ceiling(element.RenderSize.Width * scale);
                int height = (int)Math.Ceiling(element.RenderSize.Height * scale);
                if (width <= 0 || height <= 0)
                {
                    return null;
                }

                var bitmap = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);
                bitmap.Render(element);

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    return stream.ToArray();
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }
    }
}
