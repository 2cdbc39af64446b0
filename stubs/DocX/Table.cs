// Stand-in for the DocX (Novacode) library, written from the program's calls only;
// the real work is handed to DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>None: no style, no borders.</summary>
    public enum TableDesign { None }
    /// <summary>Contents: columns fit their contents.</summary>
    public enum AutoFit { Contents }
    public enum TableBorderType { Top }
    public enum TableCellBorderType { Bottom }
    public enum BorderStyle { Tcbs_single }
    /// <summary>Border width: value = width in eighths of a point (two = 1/2 pt).</summary>
    public enum BorderSize { two = 4 }

    /// <summary>A border line: style, width, space in points from the text, color.</summary>
    public class Border
    {
        readonly BorderSize size; readonly int space; readonly System.Drawing.Color color;
        public Border(BorderStyle style, BorderSize size, int space, System.Drawing.Color color)
        { this.size = size; this.space = space; this.color = color; }

        internal T Make<T>() where T : W.BorderType, new() => new T
        {
            Val = W.BorderValues.Single,
            Size = (uint)size, Space = (uint)space, Color = $"{color.R:X2}{color.G:X2}{color.B:X2}"
        };
    }

    /// <summary>A view on one w:tbl.</summary>
    public class Table
    {
        readonly DocX doc;
        readonly W.Table t;
        internal Table(DocX doc, W.Table t) { this.doc = doc; this.t = t; }

        W.TableProperties Props => t.GetFirstChild<W.TableProperties>() ?? t.PrependChild(new W.TableProperties());

        internal static W.TableCell NewCell() => new W.TableCell(
            new W.TableCellProperties(new W.TableCellWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }), new W.Paragraph());

        public List<Row> Rows => t.Elements<W.TableRow>().Select(r => new Row(doc, r)).ToList();

        public TableDesign Design
        {
            set
            {
                Props.TableStyle = null;
                Props.TableBorders = null;
            }
        }

        public AutoFit AutoFit
        {
            set
            {
                Props.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Autofit };
                Props.TableWidth = new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" };
            }
        }

        public Alignment Alignment
        {
            set => Props.TableJustification = new W.TableJustification
            {
                Val = value == Alignment.center ? W.TableRowAlignmentValues.Center : value == Alignment.right ? W.TableRowAlignmentValues.Right : W.TableRowAlignmentValues.Left
            };
        }

        /// <summary>Adds an empty column at the right of the table.</summary>
        public void InsertColumn()
        {
            (t.GetFirstChild<W.TableGrid>() ?? t.InsertAfter(new W.TableGrid(), Props)).AppendChild(new W.GridColumn());
            foreach (var r in t.Elements<W.TableRow>()) r.AppendChild(NewCell());
        }

        /// <summary>
        /// The type argument is ignored and the top border is always written. In the DocX library
        /// SetBorder sets the border named by its type, but Top is the only value this enum offers.
        /// </summary>
        public void SetBorder(TableBorderType type, Border border)
        {
            var b = Props.TableBorders ?? (Props.TableBorders = new W.TableBorders());
            b.TopBorder = border.Make<W.TopBorder>();
        }
    }

    public class Row
    {
        readonly DocX doc; readonly W.TableRow r;
        internal Row(DocX doc, W.TableRow r) { this.doc = doc; this.r = r; }
        public List<Cell> Cells => r.Elements<W.TableCell>().Select(c => new Cell(doc, c)).ToList();
    }

    public class Cell
    {
        readonly DocX doc; readonly W.TableCell c;
        internal Cell(DocX doc, W.TableCell c) { this.doc = doc; this.c = c; }

        public List<Paragraph> Paragraphs => c.Descendants<W.Paragraph>().Select(p => new Paragraph(doc, p)).ToList();

        /// <summary>
        /// The type argument is ignored and the bottom border is always written. In the DocX
        /// library the border set is the one the type names, but Bottom is the only value offered
        /// here.
        /// </summary>
        public void SetBorder(TableCellBorderType type, Border border)
        {
            var pr = c.TableCellProperties ?? (c.TableCellProperties = new W.TableCellProperties());
            var b = pr.TableCellBorders ?? (pr.TableCellBorders = new W.TableCellBorders());
            b.BottomBorder = border.Make<W.BottomBorder>();
        }
    }
}
