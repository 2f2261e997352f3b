// PowerPoint stand-in (host program, plain): the application, its one presentation opened from a real .pptx (read
// with DocumentFormat.OpenXml), its one window, the custom XML parts (over XmlDocuments) and the built-in document
// properties (a dictionary). What it cannot answer it leaves at a plain default.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using O = Microsoft.Office.Core;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointStandIn
{
    public class PowerPointApp : PP.Application
    {
        Pres pres;
        Win win;

        /// <summary>
        /// After Close this gives null, whereas PowerPoint raises an error when no presentation is
        /// open.
        /// </summary>
        public PP.Presentation ActivePresentation => pres;
        public PP.DocumentWindow ActiveWindow => win;
        /// <summary>
        /// Fixed here; PowerPoint reports its own installed version.
        /// </summary>
        public string Version => "16.0";
        /// <summary>
        /// Empty here; PowerPoint brings its window to the front.
        /// </summary>
        public void Activate() { }
        public event PP.EApplication_PresentationCloseEventHandler PresentationClose;
        public event PP.EApplication_PresentationOpenEventHandler PresentationOpen;

        /// <summary>Opens the .pptx as the one presentation in the one window.</summary>
        public PP.Presentation Open(string pptxPath)
        {
            // Holds one presentation at a time: a second Open replaces the first without raising
            // PresentationClose, whereas PowerPoint keeps both open.
            pres = new Pres(this, Path.GetFullPath(pptxPath));
            win = new Win(pres);
            PresentationOpen?.Invoke(pres);
            return pres;
        }

        internal void Closed(Pres p)
        {
            PresentationClose?.Invoke(p);
            pres = null;
            win = null;
        }

        internal Win Window => win;
    }

    class Pres : PP.Presentation, PP.PageSetup, PP.DocumentWindows
    {
        internal readonly PowerPointApp App;
        internal readonly List<SlideImpl> SlideList = new List<SlideImpl>();
        internal readonly XmlParts Parts = new XmlParts(new List<XmlPartImpl>());
        readonly PropBag props = new PropBag();
        readonly SlideCollection slides;

        public Pres(PowerPointApp app, string path)
        {
            App = app;
            FullName = path;
            slides = new SlideCollection(SlideList);
            using (var doc = PresentationDocument.Open(path, false))
            {
                var pp = doc.PresentationPart;
                var size = pp.Presentation.SlideSize;
                if (size != null)
                {
                    SlideWidth = size.Cx.Value / 12700f;
                    SlideHeight = size.Cy.Value / 12700f;
                }
                var lang = pp.Presentation.DefaultTextStyle?.Descendants<DocumentFormat.OpenXml.Drawing.DefaultRunProperties>()
                    .Select(r => r.Language?.Value).FirstOrDefault(l => l != null);
                DefaultLanguageID = Reader.Lang(lang, O.MsoLanguageID.msoLanguageIDEnglishUS);
                var reader = new Reader(this, pp);
                var ids = pp.Presentation.SlideIdList?.Elements<DocumentFormat.OpenXml.Presentation.SlideId>()
                    ?? Enumerable.Empty<DocumentFormat.OpenXml.Presentation.SlideId>();
                var parts = ids.Select(id => (SlidePart)pp.GetPartById(id.RelationshipId)).ToList();
                foreach (var id in ids)
                    SlideList.Add(new SlideImpl(this, SlideList.Count + 1, (int)id.Id.Value));
                for (int i = 0; i < parts.Count; i++)
                    reader.ReadSlide(SlideList[i], parts[i], parts);
                foreach (var part in pp.CustomXmlParts)
                    using (var s = part.GetStream())
                    {
                        var x = new XmlDocument();
                        x.Load(s);
                        Parts.Root.Add(new XmlPartImpl(x, Parts.Root));
                    }
                HasVBProject = pp.VbaProjectPart != null;
                var pk = doc.PackageProperties;
                props.Set("Title", pk.Title); props.Set("Subject", pk.Subject); props.Set("Author", pk.Creator);
                props.Set("Keywords", pk.Keywords); props.Set("Comments", pk.Description);
                props.Set("Last author", pk.LastModifiedBy); props.Set("Category", pk.Category);
            }
        }

        public PP.Slides Slides => slides;
        public string FullName { get; }
        public string Path => System.IO.Path.GetDirectoryName(FullName);
        /// <summary>
        /// Nothing here sets this to msoFalse when content changes, unlike PowerPoint, which tracks
        /// edits.
        /// </summary>
        public O.MsoTriState Saved { get; set; } = O.MsoTriState.msoTrue;
        public PP.DocumentWindows Windows => this;
        /// <summary>
        /// Any index gives the one window; PowerPoint raises an error for an index outside its
        /// windows.
        /// </summary>
        public PP.DocumentWindow this[int Index] => App.Window;
        public O.CustomXMLParts CustomXMLParts => Parts;
        public object BuiltInDocumentProperties => props;
        public PP.PageSetup PageSetup => this;
        public float SlideWidth { get; } = 720;
        public float SlideHeight { get; } = 540;
        public O.MsoLanguageID DefaultLanguageID { get; set; }
        public bool HasVBProject { get; }

        /// <summary>Writes the custom XML parts and the built-in properties back into the file.</summary>
        public void Save()
        {
            using (var doc = PresentationDocument.Open(FullName, true))
            {
                var pp = doc.PresentationPart;
                pp.DeleteParts(pp.CustomXmlParts.ToList());
                foreach (XmlPartImpl p in Parts.Root)
                {
                    var part = pp.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                    using (var s = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(p.Doc.OuterXml)))
                        part.FeedData(s);
                }
                var pk = doc.PackageProperties;
                pk.Title = props.Get("Title"); pk.Subject = props.Get("Subject"); pk.Creator = props.Get("Author");
                pk.Keywords = props.Get("Keywords"); pk.Description = props.Get("Comments");
                pk.LastModifiedBy = props.Get("Last author"); pk.Category = props.Get("Category");
            }
            Saved = O.MsoTriState.msoTrue;
        }

        public void Close() => App.Closed(this);

        /// <summary>
        /// Copies the file as last saved and ignores FileFormat and EmbedTrueTypeFonts; PowerPoint
        /// writes the current state in the requested format.
        /// </summary>
        public void SaveCopyAs(string FileName, PP.PpSaveAsFileType FileFormat, O.MsoTriState EmbedTrueTypeFonts)
            => File.Copy(FullName, FileName, true);

        /// <summary>
        /// Hands the document to the external exporter: each slide (hidden ones only when asked) as a small EMF.
        /// Without an exporter there is no renderer here, so nothing is written.
        /// </summary>
        public void ExportAsFixedFormat(string Path, PP.PpFixedFormatType FixedFormatType, PP.PpFixedFormatIntent Intent,
            O.MsoTriState FrameSlides, PP.PpPrintHandoutOrder HandoutOrder, PP.PpPrintOutputType OutputType,
            O.MsoTriState PrintHiddenSlides, PP.PrintRange PrintRange, PP.PpPrintRangeType RangeType, string SlideShowName,
            bool IncludeDocProperties, bool KeepIRMSettings, bool DocStructureTags, bool BitmapMissingFonts,
            bool UseISO19005_1, object ExternalExporter)
        {
            // Intent, PrintRange, RangeType, SlideShowName, FrameSlides and the handout and output
            // options are ignored here, so every slide is sent (hidden ones by the rule below);
            // PowerPoint honours them.
            if (!(ExternalExporter is O.IMsoDocExporter exporter))
                return;
            exporter.HrCreateDoc(Path);
            foreach (var slide in SlideList)
                if (!slide.Hidden || PrintHiddenSlides == O.MsoTriState.msoTrue)
                    exporter.HrAddPageFromEmf(Emf.Page(slide));
            exporter.HrFinalize();
        }
    }

    class SlideCollection : PP.Slides
    {
        readonly List<SlideImpl> list;
        public SlideCollection(List<SlideImpl> list) { this.list = list; }
        public int Count => list.Count;
        public PP.Slide this[object Index] => list[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    class Win : PP.DocumentWindow, PP.View, PP.Selection
    {
        readonly Pres pres;
        internal readonly ShapeList Selected = new ShapeList(null);
        internal int CurrentSlide = 1;

        public Win(Pres pres) { this.pres = pres; }
        public PP.View View => this;
        public PP.PpViewType ViewType { get; set; } = PP.PpViewType.ppViewNormal;
        public PP.PpViewType Type => ViewType;
        public void GotoSlide(int Index) => CurrentSlide = Index;
        public PP.Presentation Presentation => pres;
        public PP.Selection Selection => this;
        public PP.ShapeRange ShapeRange => Selected;
        /// <summary>A selected picture goes to the clipboard as a bitmap.</summary>
        public void Copy()
        {
            // Only a picture is copied; any other selection leaves the clipboard untouched, while
            // PowerPoint copies the selected shapes.
            var pic = Selected.Items.FirstOrDefault(s => s.ImageData != null);
            if (pic != null)
                using (var img = System.Drawing.Image.FromStream(new MemoryStream(pic.ImageData)))
                    System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.Bitmap, new System.Drawing.Bitmap(img)), false);
        }
        public void Unselect() => Selected.Items.Clear();
    }

    class PropBag : O.DocumentProperties
    {
        readonly Dictionary<string, Prop> map = new Dictionary<string, Prop>(StringComparer.OrdinalIgnoreCase);
        public O.DocumentProperty this[object Index]
        {
            get
            {
                var key = Index.ToString();
                // An unknown name creates a new empty property instead of raising an error as
                // PowerPoint's built-in properties do.
                if (!map.TryGetValue(key, out var p))
                    map[key] = p = new Prop();
                return p;
            }
        }
        internal void Set(string name, string value) => ((Prop)this[name]).Value = value;
        internal string Get(string name) => ((Prop)this[name]).Value?.ToString();
    }

    class Prop : O.DocumentProperty
    {
        public object Value { get; set; }
    }

    /// <summary>The presentation's custom XML parts, or those of one namespace (a live view of the same list).</summary>
    class XmlParts : O.CustomXMLParts
    {
        internal readonly List<XmlPartImpl> Root;
        readonly string ns;
        public XmlParts(List<XmlPartImpl> root, string ns = null) { Root = root; this.ns = ns; }
        List<XmlPartImpl> List => Root.Where(p => ns == null || p.Doc.DocumentElement?.NamespaceURI == ns).ToList();
        public int Count => List.Count;
        public O.CustomXMLPart this[object Index] => List[Convert.ToInt32(Index) - 1];
        public O.CustomXMLParts SelectByNamespace(string NamespaceURI) => new XmlParts(Root, NamespaceURI);
        public O.CustomXMLPart Add(string XML, object SchemaCollection)
        {
            var doc = new XmlDocument();
            if (!string.IsNullOrEmpty(XML))
                doc.LoadXml(XML);
            var part = new XmlPartImpl(doc, Root);
            Root.Add(part);
            return part;
        }
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    class XmlPartImpl : O.CustomXMLPart
    {
        internal readonly XmlDocument Doc;
        readonly List<XmlPartImpl> owner;
        public XmlPartImpl(XmlDocument doc, List<XmlPartImpl> owner) { Doc = doc; this.owner = owner; }
        public O.CustomXMLNode DocumentElement => XmlNodeImpl.Of(Doc.DocumentElement);
        public void Delete() => owner.Remove(this);
    }

    class XmlNodeImpl : O.CustomXMLNode, O.CustomXMLNodes
    {
        readonly XmlNode node;
        XmlNodeImpl(XmlNode node) { this.node = node; }
        internal static XmlNodeImpl Of(XmlNode n) => n == null ? null : new XmlNodeImpl(n);

        public string BaseName => node.LocalName;
        public string Text { get => node.InnerText; set => node.InnerText = value; }
        public O.CustomXMLNodes Attributes => this;
        int O.CustomXMLNodes.Count => node.Attributes?.Count ?? 0;
        IEnumerator IEnumerable.GetEnumerator()
            => (node.Attributes?.Cast<XmlNode>() ?? Enumerable.Empty<XmlNode>()).Select(Of).ToList().GetEnumerator();
        public O.CustomXMLNode SelectSingleNode(string XPath) => Of(node.SelectSingleNode(XPath));

        public void AppendChildSubtree(string XML)
        {
            var frag = node.OwnerDocument.CreateDocumentFragment();
            frag.InnerXml = XML;
            node.AppendChild(frag);
        }

        public void AppendChildNode(string Name, string NamespaceURI, O.MsoCustomXMLNodeType NodeType, string NodeValue)
        {
            if (NodeType == O.MsoCustomXMLNodeType.msoCustomXMLNodeAttribute)
                ((XmlElement)node).SetAttribute(Name, NamespaceURI ?? "", NodeValue);
            else
                node.AppendChild(node.OwnerDocument.CreateElement(Name, NamespaceURI ?? "")).InnerText = NodeValue ?? "";
        }

        public void Delete()
        {
            if (node is XmlAttribute a)
                a.OwnerElement?.Attributes.Remove(a);
            else
                node.ParentNode?.RemoveChild(node);
        }
    }
}
