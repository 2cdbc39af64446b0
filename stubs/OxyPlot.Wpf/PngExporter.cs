// Stand-in for the OxyPlot.Wpf library, written from the program's calls: renders a PlotModel
// into a bitmap with the same WPF render context as the Plot control.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public static class PngExporter
    {
        /// <summary>
        /// Draws <paramref name="model"/> at <paramref name="width"/> x <paramref name="height"/> (device-independent
        /// units) over <paramref name="background"/>; the bitmap has <paramref name="resolution"/> dpi.
        /// </summary>
        public static BitmapSource ExportToBitmap(PlotModel model, int width, int height, OxyColor background, double resolution)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                // Keeps the bitmap at full size even when nothing is drawn near its edges.
                dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, width, height));
                if (background.IsVisible())
                    dc.DrawRectangle(new SolidColorBrush(WpfRenderContext.ToColor(background)), null, new Rect(0, 0, width, height));
                if (model != null)
                {
                    var rc = new WpfRenderContext(dc, false);
                    ((IPlotModel)model).Update(true);
                    ((IPlotModel)model).Render(rc, width, height);
                    rc.ResetClip();
                }
            }

            var scale = resolution / 96;
            var bitmap = new RenderTargetBitmap((int)(width * scale), (int)(height * scale), resolution, resolution, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
