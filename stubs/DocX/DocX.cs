// Stand-in for the DocX (Novacode) library, written from the program's calls only;
// the real work is handed to DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace Novacode
{
    /// <summary>A .docx loaded in memory; edits stay in memory until SaveAs.</summary>
    public class DocX
    {
        const string RelNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        readonly WordprocessingDocument package;
        uint nextDrawingId;

        DocX(WordprocessingDocument package) { this.package = package; }

        internal MainDocumentPart Main => package.MainDocumentPart;
        internal W.Body Body => Main.Document.Body;

        /// <summary>Reads the file into memory, so the file itself is never changed.</summary>
        public static DocX Load(string filename)
        {
            var ms = new MemoryStream();
            using (var fs = File.OpenRead(filename)) fs.CopyTo(ms);
            return new DocX(WordprocessingDocument.Open(ms, true));
        }

        /// <summary>Every paragraph of the body, tables and text boxes included, in document order.</summary>
        public List<Paragraph> Paragraphs => Body.Descendants<W.Paragraph>().Select(p => new Paragraph(this, p)).ToList();

        /// <summary>Appends an empty paragraph at the end of the body.</summary>
        public Paragraph InsertParagraph()
        {
            var p = new W.Paragraph();
            var sect = Body.Elements<W.SectionProperties>().LastOrDefault();
            if (sect != null) Body.InsertBefore(p, sect); else Body.AppendChild(p);
            return new Paragraph(this, p);
        }

        public void RemoveParagraph(Paragraph p) => p.Remove(false);

        /// <summary>Adds the picture (PNG, JPEG, GIF or BMP) as an image part of this document.</summary>
        public Image AddImage(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var b = ms.ToArray();
            var type = b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8 ? ImagePartType.Jpeg
                : b.Length > 3 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F' ? ImagePartType.Gif
                : b.Length > 3 && b[0] == 'B' && b[1] == 'M' ? ImagePartType.Bmp : ImagePartType.Png;
            var part = Main.AddImagePart(type);
            ms.Position = 0;
            part.FeedData(ms);
            return new Image(this, Main.GetIdOfPart(part));
        }

        /// <summary>
        /// Appends the body of another document (its final section properties excepted). Parts it
        /// refers to (images...) are copied into this document and the references renamed.
        /// </summary>
        public void InsertDocument(DocX other)
        {
            var sect = Body.Elements<W.SectionProperties>().LastOrDefault();
            var ids = new Dictionary<string, string>();
            foreach (var e in other.Body.ChildElements.Where(e => !(e is W.SectionProperties)))
            {
                var c = e.CloneNode(true);
                foreach (var el in new[] { c }.Concat(c.Descendants()))
                {
                    foreach (var a in el.GetAttributes().Where(a => a.NamespaceUri == RelNs))
                    {
                        if (!ids.TryGetValue(a.Value, out var id)) ids[a.Value] = id = CopyRelationship(other, a.Value);
                        if (id != null) el.SetAttribute(new OpenXmlAttribute(a.Prefix, a.LocalName, a.NamespaceUri, id));
                    }
                    if (el is DW.DocProperties dp) dp.Id = NextDrawingId();
                }
                if (sect != null) Body.InsertBefore(c, sect); else Body.AppendChild(c);
            }
        }

        string CopyRelationship(DocX other, string id)
        {
            var src = other.Main;
            var part = src.Parts.Where(p => p.RelationshipId == id).Select(p => p.OpenXmlPart).FirstOrDefault();
            if (part != null) return Main.GetIdOfPart(Main.AddPart(part));
            var h = src.HyperlinkRelationships.FirstOrDefault(r => r.Id == id);
            if (h != null) return Main.AddHyperlinkRelationship(h.Uri, h.IsExternal).Id;
            var x = src.ExternalRelationships.FirstOrDefault(r => r.Id == id);
            return x != null ? Main.AddExternalRelationship(x.RelationshipType, x.Uri).Id : null;
        }

        /// <summary>Unique id for a new drawing (wp:docPr), above every id already in the body.</summary>
        internal uint NextDrawingId()
        {
            if (nextDrawingId == 0)
                nextDrawingId = Body.Descendants<DW.DocProperties>().Select(d => d.Id?.Value ?? 0).DefaultIfEmpty(0u).Max();
            return ++nextDrawingId;
        }

        /// <summary>Writes the document, as edited, to a new .docx file.</summary>
        public void SaveAs(string filename)
        {
            Main.Document.Save();
            package.Clone(filename).Dispose();
        }
    }

    /// <summary>An image part added by DocX.AddImage.</summary>
    public class Image
    {
        internal readonly DocX Document;
        internal readonly string RelationshipId;
        internal Image(DocX document, string relationshipId) { Document = document; RelationshipId = relationshipId; }

        /// <summary>A picture of this image drawn at the given size in pixels (96 dpi).</summary>
        public Picture CreatePicture(int height, int width) => new Picture(this, height, width);
    }

    /// <summary>An image with a display size, to be placed by Paragraph.AppendPicture.</summary>
    public class Picture
    {
        internal readonly Image Image;
        internal readonly int Height, Width;
        internal Picture(Image image, int height, int width) { Image = image; Height = height; Width = width; }
    }
}
