// Word stand-in (host program, not a Word rebuild): WordOpenXML as Word gives it, a flat-OPC pkg:package built
// from the .docx file's own parts; for a range, the document part keeps only the body elements the range touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace WordStandIn
{
    internal class FlatOpc
    {
        static readonly XNamespace Pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        readonly List<Tuple<string, string, object>> parts = new List<Tuple<string, string, object>>();   // name, content type, XElement or byte[]

        public FlatOpc(string path)
        {
            using (var zip = ZipFile.OpenRead(path))
            {
                var types = XDocument.Load(zip.GetEntry("[Content_Types].xml").Open()).Root;
                XNamespace ct = types.Name.Namespace;
                foreach (var e in zip.Entries.Where(e => e.FullName != "[Content_Types].xml" && !e.FullName.EndsWith("/")))
                {
                    string name = "/" + e.FullName;
                    string type = types.Elements(ct + "Override").FirstOrDefault(o => string.Equals((string)o.Attribute("PartName"), name, StringComparison.OrdinalIgnoreCase))?.Attribute("ContentType")?.Value
                        ?? types.Elements(ct + "Default").FirstOrDefault(d => string.Equals((string)d.Attribute("Extension"), Path.GetExtension(name).TrimStart('.'), StringComparison.OrdinalIgnoreCase))?.Attribute("ContentType")?.Value
                        ?? "application/octet-stream";
                    using (var s = e.Open())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        object data = ms.ToArray();
                        if (type.EndsWith("xml")) { ms.Position = 0; data = XDocument.Load(ms).Root; }
                        parts.Add(Tuple.Create(name, type, data));
                    }
                }
            }
        }

        /// <summary>
        /// The package text. For a range, bodyIndexes are the children to keep of the story's part (storyPart: the
        /// document, or a header or footer whose kept children then stand in the document body).
        /// </summary>
        public string Package(HashSet<int> bodyIndexes, string storyPart)
        {
            var root = new XElement(Pkg + "package", new XAttribute(XNamespace.Xmlns + "pkg", Pkg));
            foreach (var p in parts)
            {
                var part = new XElement(Pkg + "part", new XAttribute(Pkg + "name", p.Item1), new XAttribute(Pkg + "contentType", p.Item2));
                if (p.Item3 is XElement x)
                {
                    if (bodyIndexes != null && x.Name == W + "document")
                    {
                        x = new XElement(x);
                        var body = x.Element(W + "body");
                        var source = storyPart == null ? body : (XElement)parts.First(q => q.Item1 == storyPart).Item3;
                        var kept = source.Elements().Where((e, i) => bodyIndexes.Contains(i) && e.Name != W + "sectPr").ToList();
                        var sect = body.Element(W + "sectPr");
                        body.RemoveNodes();
                        body.Add(kept.Select(e => new XElement(e)), sect);
                    }
                    part.Add(new XElement(Pkg + "xmlData", x));
                }
                else part.Add(new XAttribute(Pkg + "compression", "store"), new XElement(Pkg + "binaryData", Convert.ToBase64String((byte[])p.Item3)));
                root.Add(part);
            }
            var doc = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), new XProcessingInstruction("mso-application", "progid=\"Word.Document\""), root);
            var sb = new StringBuilder();
            using (var w = new Utf8StringWriter(sb)) doc.Save(w, SaveOptions.DisableFormatting);
            return sb.ToString();
        }

        class Utf8StringWriter : StringWriter
        {
            public Utf8StringWriter(StringBuilder sb) : base(sb) { }
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
