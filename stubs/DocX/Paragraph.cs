// Stand-in for the DocX (Novacode) library, written from the program's calls only;
// the real work is handed to DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Novacode
{
    public enum Alignment { left, center, right, both }

    /// <summary>Line: spacing in lines (1 = single). After: space after the paragraph in points.</summary>
    public enum LineSpacingType { Line, After }

    /// <summary>Run formatting; a null property leaves the inherited value.</summary>
    public class Formatting
    {
        public bool? Bold { get; set; }
        /// <summary>Font size in points.</summary>
        public double? Size { get; set; }
        /// <summary>Character spacing in points.</summary>
        public double? Spacing { get; set; }
        public System.Drawing.FontFamily FontFamily { get; set; }
    }

    /// <summary>A view on one w:p of a document.</summary>
    public class Paragraph
    {
        readonly DocX doc;
        internal readonly W.Paragraph P;
        internal Paragraph(DocX doc, W.Paragraph p) { this.doc = doc; P = p; }

        /// <summary>The w:t of this paragraph (not those of a text box inside it).</summary>
        IEnumerable<W.Text> OwnTexts() => P.Descendants<W.Text>().Where(t => t.Ancestors<W.Paragraph>().First() == P);

        public string Text => string.Concat(OwnTexts().Select(t => t.Text));

        public Alignment Alignment
        {
            get
            {
                var v = P.ParagraphProperties?.Justification?.Val;
                if (v == null) return Alignment.left;
                switch (v.Value)
                {
                    case W.JustificationValues.Center: return Alignment.center;
                    case W.JustificationValues.Right: case W.JustificationValues.End: return Alignment.right;
                    case W.JustificationValues.Both: return Alignment.both;
                    default: return Alignment.left;
                }
            }
            set
            {
                var v = value == Alignment.center ? W.JustificationValues.Center : value == Alignment.right ? W.JustificationValues.Right
                    : value == Alignment.both ? W.JustificationValues.Both : W.JustificationValues.Left;
                Properties().Justification = new W.Justification { Val = v };
            }
        }

        W.ParagraphProperties Properties() => P.ParagraphProperties ?? (P.ParagraphProperties = new W.ParagraphProperties());

        public Paragraph InsertParagraphAfterSelf(string text)
        {
            var p = new W.Paragraph();
            P.InsertAfterSelf(p);
            var result = new Paragraph(doc, p);
            if (!string.IsNullOrEmpty(text)) result.InsertText(text, false, null);
            return result;
        }

        /// <summary>Inserts, before this paragraph, a paragraph holding a page break.</summary>
        public void InsertPageBreakBeforeSelf() =>
            P.InsertBeforeSelf(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));

        /// <summary>Inserts after this paragraph a table of empty cells, without style, sized to its contents.</summary>
        public Table InsertTableAfterSelf(int rowCount, int columnCount)
        {
            var t = new W.Table(new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }),
                new W.TableGrid(Enumerable.Range(0, columnCount).Select(i => new W.GridColumn())));
            for (int r = 0; r < rowCount; r++)
                t.AppendChild(new W.TableRow(Enumerable.Range(0, columnCount).Select(i => Table.NewCell())));
            P.InsertAfterSelf(t);
            return new Table(doc, t);
        }

        /// <summary>Removes the paragraph. A table cell keeps a last empty paragraph, as Word requires.</summary>
        public void Remove(bool trackChanges)
        {
            var parent = P.Parent;
            P.Remove();
            if (parent is W.TableCell && !(parent.LastChild is W.Paragraph)) parent.AppendChild(new W.Paragraph());
        }

        /// <summary>Appends the text at the end of the paragraph; "\n" becomes a line break.</summary>
        public void InsertText(string value, bool trackChanges, Formatting formatting)
        {
            var run = new W.Run();
            if (formatting != null)
            {
                var rp = new W.RunProperties();
                if (formatting.FontFamily != null)
                    rp.RunFonts = new W.RunFonts { Ascii = formatting.FontFamily.Name, HighAnsi = formatting.FontFamily.Name, ComplexScript = formatting.FontFamily.Name };
                if (formatting.Bold.HasValue) rp.Bold = new W.Bold { Val = formatting.Bold.Value };
                if (formatting.Spacing.HasValue) rp.Spacing = new W.Spacing { Val = (int)Math.Round(formatting.Spacing.Value * 20) };
                if (formatting.Size.HasValue)
                {
                    var hp = ((int)Math.Round(formatting.Size.Value * 2)).ToString();
                    rp.FontSize = new W.FontSize { Val = hp };
                    rp.FontSizeComplexScript = new W.FontSizeComplexScript { Val = hp };
                }
                run.RunProperties = rp;
            }
            var lines = (value ?? "").Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0) run.AppendChild(new W.Break());
                if (lines[i].Length > 0) run.AppendChild(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            P.AppendChild(run);
        }

        public void AppendLine() => InsertText("\n", false, null);
        public void AppendLine(string text) => InsertText("\n" + text, false, null);

        /// <summary>Appends the picture inline, at its size in pixels (9525 EMU each, 96 dpi).</summary>
        public void AppendPicture(Picture picture)
        {
            long cx = Math.Max(1, picture.Width) * 9525L, cy = Math.Max(1, picture.Height) * 9525L;
            var id = picture.Image.Document.NextDrawingId();
            var name = "Picture " + id;
            var pic = new PIC.Picture(
                new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = name }, new PIC.NonVisualPictureDrawingProperties()),
                new PIC.BlipFill(new A.Blip { Embed = picture.Image.RelationshipId }, new A.Stretch(new A.FillRectangle())),
                new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = cx, Cy = cy }),
                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }));
            var inline = new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0, TopEdge = 0, RightEdge = 0, BottomEdge = 0 },
                new DW.DocProperties { Id = id, Name = name },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(pic) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
            P.AppendChild(new W.Run(new W.Drawing(inline)));
        }

        /// <summary>Line: value in lines (1 = single spacing). After: value in points.</summary>
        public void SetLineSpacing(LineSpacingType type, float value)
        {
            var pp = Properties();
            var s = pp.SpacingBetweenLines ?? (pp.SpacingBetweenLines = new W.SpacingBetweenLines());
            if (type == LineSpacingType.Line) { s.Line = ((int)Math.Round(value * 240)).ToString(); s.LineRule = W.LineSpacingRuleValues.Auto; }
            else s.After = ((int)Math.Round(value * 20)).ToString();
        }

        /// <summary>
        /// Replaces every occurrence of search, even one split over several runs: the replacement goes
        /// in the run holding the first character, the rest of the match is cut from the next runs.
        /// As in InsertText, "\n" in the replacement becomes a line break.
        /// </summary>
        public void ReplaceText(string search, string replace)
        {
            if (string.IsNullOrEmpty(search)) return;
            var lines = (replace ?? "").Replace("\r\n", "\n").Split('\n');
            int from = 0, pos;
            while (from <= Text.Length && (pos = Text.IndexOf(search, from, StringComparison.Ordinal)) >= 0)
            {
                int offset = 0, left = search.Length;
                foreach (var t in OwnTexts().ToList())
                {
                    if (left == 0) break;
                    string s = t.Text;
                    int a = pos - offset;
                    offset += s.Length;
                    if (a >= s.Length) continue;
                    if (a < 0) a = 0;
                    int n = Math.Min(left, s.Length - a);
                    bool first = left == search.Length;
                    t.Text = s.Substring(0, a) + (first ? lines[0] : "") + (first && lines.Length > 1 ? "" : s.Substring(a + n));
                    t.Space = SpaceProcessingModeValues.Preserve;
                    OpenXmlElement last = t;
                    for (int i = 1; first && i < lines.Length; i++)
                    {
                        last = last.InsertAfterSelf(new W.Break());
                        last = last.InsertAfterSelf(new W.Text(lines[i] + (i == lines.Length - 1 ? s.Substring(a + n) : "")) { Space = SpaceProcessingModeValues.Preserve });
                    }
                    left -= n;
                }
                from = pos + string.Concat(lines).Length;
            }
        }
    }
}
