// Stand-in for the DocX (Novacode) library, written from the program's calls only;
// the real work is handed to DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>None: no style, no borders. TableGrid: single borders on every edge.</summary>
    public enum TableDesign { None, TableGrid }
    /// <summary>Contents: columns fit their contents. Window: the table fills the text width. Fixed: fixed layout.</summary>
    public enum AutoFit { Contents, Window, Fixed }
    public enum TableBorderType { Top, Bottom, Left, Right, InsideH, InsideV }
    public enum TableCellBorderType { Top, Bottom, Left, Right }
    public enum BorderStyle { Tcbs_none, Tcbs_single, Tcbs_double, Tcbs_dotted, Tcbs_dashed }
    /// <summary>Border widths offered by Word: value = width in eighths of a point (two = 1/2 pt).</summary>
    public enum BorderSize { one = 2, two = 4, three = 6, four = 8, five = 12, six = 18, seven = 24, eight = 36, nine = 48 }

    /// <summary>A border line: style, width, space in points from the text, color.</summary>
    public class Border
    {
        readonly BorderStyle style; readonly BorderSize size; readonly int space; readonly System.Drawing.Color color;
        public Border(BorderStyle style, BorderSize size, int space, System.Drawing.Color color)
        { this.style = style; this.size = size; this.space = space; this.color = color; }

        internal T Make<T>() where T : W.BorderType, new() => new T
        {
            Val = style == BorderStyle.Tcbs_single ? W.BorderValues.Single : style == BorderStyle.Tcbs_double ? W.BorderValues.Double
                : style == BorderStyle.Tcbs_dotted ? W.BorderValues.Dotted : style == BorderStyle.Tcbs_dashed ? W.BorderValues.Dashed : W.BorderValues.None,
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
            get => Props.TableBorders == null ? TableDesign.None : TableDesign.TableGrid;
            set
            {
                Props.TableStyle = null;
                Props.TableBorders = null;
                if (value == TableDesign.TableGrid)
                    foreach (TableBorderType b in System.Enum.GetValues(typeof(TableBorderType)))
                        SetBorder(b, new Border(BorderStyle.Tcbs_single, BorderSize.one, 0, System.Drawing.Color.Black));
            }
        }

        public AutoFit AutoFit
        {
            get => Props.TableLayout?.Type?.Value == W.TableLayoutValues.Fixed ? AutoFit.Fixed
                : Props.TableWidth?.Type?.Value == W.TableWidthUnitValues.Pct ? AutoFit.Window : AutoFit.Contents;
            set
            {
                Props.TableLayout = new W.TableLayout { Type = value == AutoFit.Fixed ? W.TableLayoutValues.Fixed : W.TableLayoutValues.Autofit };
                Props.TableWidth = value == AutoFit.Window ? new W.TableWidth { Type = W.TableWidthUnitValues.Pct, Width = "5000" }
                    : new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" };
            }
        }

        public Alignment Alignment
        {
            get
            {
                var v = Props.TableJustification?.Val;
                return v == null ? Alignment.left : v.Value == W.TableRowAlignmentValues.Center ? Alignment.center
                    : v.Value == W.TableRowAlignmentValues.Right ? Alignment.right : Alignment.left;
            }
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

        public void SetBorder(TableBorderType type, Border border)
        {
            var b = Props.TableBorders ?? (Props.TableBorders = new W.TableBorders());
            switch (type)
            {
                case TableBorderType.Top: b.TopBorder = border.Make<W.TopBorder>(); break;
                case TableBorderType.Bottom: b.BottomBorder = border.Make<W.BottomBorder>(); break;
                case TableBorderType.Left: b.LeftBorder = border.Make<W.LeftBorder>(); break;
                case TableBorderType.Right: b.RightBorder = border.Make<W.RightBorder>(); break;
                case TableBorderType.InsideH: b.InsideHorizontalBorder = border.Make<W.InsideHorizontalBorder>(); break;
                case TableBorderType.InsideV: b.InsideVerticalBorder = border.Make<W.InsideVerticalBorder>(); break;
            }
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

        public void SetBorder(TableCellBorderType type, Border border)
        {
            var pr = c.TableCellProperties ?? (c.TableCellProperties = new W.TableCellProperties());
            var b = pr.TableCellBorders ?? (pr.TableCellBorders = new W.TableCellBorders());
            switch (type)
            {
                case TableCellBorderType.Top: b.TopBorder = border.Make<W.TopBorder>(); break;
                case TableCellBorderType.Bottom: b.BottomBorder = border.Make<W.BottomBorder>(); break;
                case TableCellBorderType.Left: b.LeftBorder = border.Make<W.LeftBorder>(); break;
                case TableCellBorderType.Right: b.RightBorder = border.Make<W.RightBorder>(); break;
            }
        }
    }
}
