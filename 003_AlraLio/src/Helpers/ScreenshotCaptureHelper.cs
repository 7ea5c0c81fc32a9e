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
                Visual visual = element;
                if (!(element is Window))
                {
                    // An inner element is drawn from its own origin: its (0,0) is the picture's
                    // (0,0), not its offset inside its parent.
                    var drawing = new DrawingVisual();
                    using (DrawingContext context = drawing.RenderOpen())
                    {
                        var brush = new VisualBrush(element) { ViewboxUnits = BrushMappingMode.Absolute, Viewbox = new Rect(element.RenderSize) };
                        context.DrawRectangle(brush, null, new Rect(element.RenderSize));
                    }
                    visual = drawing;
                }
                bitmap.Render(visual);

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
