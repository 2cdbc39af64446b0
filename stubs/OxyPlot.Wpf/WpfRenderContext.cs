// Stand-in for the OxyPlot.Wpf library, written from the program's calls: an OxyPlot.Core
// IRenderContext that draws into a WPF DrawingContext. Used by the Plot control and PngExporter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    /// <summary>Renders OxyPlot.Core output with WPF drawing primitives.</summary>
    internal class WpfRenderContext : RenderContextBase
    {
        private readonly DrawingContext dc;
        private int clips;

        public WpfRenderContext(DrawingContext dc, bool rendersToScreen = true)
        {
            this.dc = dc;
            this.RendersToScreen = rendersToScreen;
        }

        public static Color ToColor(OxyColor c) => Color.FromArgb(c.A, c.R, c.G, c.B);

        private static Brush ToBrush(OxyColor c)
        {
            if (!c.IsVisible()) return null;
            var b = new SolidColorBrush(ToColor(c));
            b.Freeze();
            return b;
        }

        private static Pen ToPen(OxyColor c, double thickness, double[] dashArray = null, LineJoin join = LineJoin.Miter)
        {
            if (!c.IsVisible() || thickness <= 0) return null;
            var pen = new Pen(ToBrush(c), thickness)
            {
                LineJoin = join == LineJoin.Round ? PenLineJoin.Round : join == LineJoin.Bevel ? PenLineJoin.Bevel : PenLineJoin.Miter,
            };
            // OxyPlot dashes are in screen units, WPF dashes in multiples of the thickness.
            if (dashArray != null && dashArray.Length > 0)
                pen.DashStyle = new DashStyle(dashArray.Select(d => d / thickness), 0);
            pen.Freeze();
            return pen;
        }

        private static Point P(ScreenPoint p) => new Point(p.X, p.Y);

        // Aliased drawing (axis lines, bars) goes through a DrawingGroup with aliased edges.
        private void Draw(bool aliased, Action<DrawingContext> draw)
        {
            if (!aliased) { draw(this.dc); return; }
            var group = new DrawingGroup();
            RenderOptions.SetEdgeMode(group, EdgeMode.Aliased);
            using (var g = group.Open()) draw(g);
            this.dc.DrawDrawing(group);
        }

        private static StreamGeometry Geometry(IList<ScreenPoint> points, bool closed, bool filled)
        {
            var geo = new StreamGeometry();
            using (var g = geo.Open())
            {
                g.BeginFigure(P(points[0]), filled, closed);
                g.PolyLineTo(points.Skip(1).Select(P).ToList(), true, true);
            }
            geo.Freeze();
            return geo;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            var pen = ToPen(stroke, thickness, dashArray, lineJoin);
            if (pen == null || points == null || points.Count < 2) return;
            this.Draw(aliased, c => c.DrawGeometry(null, pen, Geometry(points, false, false)));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            var brush = ToBrush(fill);
            var pen = ToPen(stroke, thickness, dashArray, lineJoin);
            if ((brush == null && pen == null) || points == null || points.Count < 2) return;
            this.Draw(aliased, c => c.DrawGeometry(brush, pen, Geometry(points, true, true)));
        }

        public override void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness)
        {
            var brush = ToBrush(fill);
            var pen = ToPen(stroke, thickness);
            if (brush == null && pen == null) return;
            this.Draw(true, c => c.DrawRectangle(brush, pen, new Rect(rect.Left, rect.Top, rect.Width, rect.Height)));
        }

        public override void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness)
        {
            var brush = ToBrush(fill);
            var pen = ToPen(stroke, thickness);
            if (brush == null && pen == null) return;
            this.dc.DrawEllipse(brush, pen, new Point(rect.Center.X, rect.Center.Y), rect.Width / 2, rect.Height / 2);
        }

        private static FormattedText Format(string text, string fontFamily, double fontSize, double fontWeight, Brush brush)
        {
            var typeface = new Typeface(
                new FontFamily(string.IsNullOrEmpty(fontFamily) ? "Segoe UI" : fontFamily),
                FontStyles.Normal,
                FontWeight.FromOpenTypeWeight(Math.Max(1, Math.Min(999, (int)fontWeight))),
                FontStretches.Normal);
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                fontSize > 0 ? fontSize : 12, brush ?? Brushes.Black, 1.0);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            var brush = ToBrush(fill);
            if (string.IsNullOrEmpty(text) || brush == null) return;
            var ft = Format(text, fontFamily, fontSize, fontWeight, brush);
            if (maxSize.HasValue)
            {
                ft.MaxTextWidth = Math.Max(1, maxSize.Value.Width);
                ft.MaxTextHeight = Math.Max(1, maxSize.Value.Height);
                ft.Trimming = TextTrimming.CharacterEllipsis;
            }

            double w = ft.WidthIncludingTrailingWhitespace, h = ft.Height;
            double dx = halign == HorizontalAlignment.Center ? -w / 2 : halign == HorizontalAlignment.Right ? -w : 0;
            double dy = valign == VerticalAlignment.Middle ? -h / 2 : valign == VerticalAlignment.Bottom ? -h : 0;
            this.dc.PushTransform(new TranslateTransform(p.X, p.Y));
            if (rotate != 0) this.dc.PushTransform(new RotateTransform(rotate));
            this.dc.DrawText(ft, new Point(dx, dy));
            if (rotate != 0) this.dc.Pop();
            this.dc.Pop();
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            var ft = Format(text, fontFamily, fontSize, fontWeight, null);
            return new OxySize(ft.WidthIncludingTrailingWhitespace, ft.Height);
        }

        public override bool SetClip(OxyRect rect)
        {
            this.dc.PushClip(new RectangleGeometry(new Rect(rect.Left, rect.Top, rect.Width, rect.Height)));
            this.clips++;
            return true;
        }

        public override void ResetClip()
        {
            for (; this.clips > 0; this.clips--) this.dc.Pop();
        }
    }
}
