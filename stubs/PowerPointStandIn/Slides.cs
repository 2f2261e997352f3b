// PowerPoint stand-in: slides, shapes (geometry, type, alt text, fills, hyperlinks), groups, tables (a merged cell
// gives the same Shape for every grid position it covers) and the shape collections. Filled by Reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using O = Microsoft.Office.Core;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointStandIn
{
    class SlideImpl : PP.Slide, PP.Master, PP.CustomLayout, PP.SlideShowTransition
    {
        readonly Pres pres;
        internal readonly ShapeList ShapeItems;
        internal SlideImpl MasterSlide;
        internal bool Hidden, Transition;
        internal string LayoutName = "", LayoutType;
        internal readonly int SlideId;

        public SlideImpl(Pres pres, int index, int slideId)
        {
            this.pres = pres;
            SlideIndex = index;
            SlideId = slideId;
            ShapeItems = new ShapeList(this);
        }

        public PP.Shapes Shapes => ShapeItems;
        public int SlideIndex { get; }
        /// <summary>
        /// SlideNumber here is always equal to SlideIndex. In PowerPoint the number also depends on
        /// the presentation's first-slide-number setting, so the two can differ there.
        /// </summary>
        public int SlideNumber => SlideIndex;
        public PP.Master Master => MasterSlide;
        public PP.CustomLayout CustomLayout => this;
        /// <summary>
        /// Name returns the layout name here, both for a slide and for its layout. In PowerPoint a
        /// slide's Name is the slide's own name.
        /// </summary>
        public string Name => LayoutName;
        /// <summary>
        /// Only the title, text and custom layouts are reported here, and every other layout comes
        /// out as ppLayoutCustom. PowerPoint reports many more layout kinds.
        /// </summary>
        public PP.PpSlideLayout Layout => LayoutType == "title" ? PP.PpSlideLayout.ppLayoutTitle
            : LayoutType == "obj" || LayoutType == "tx" ? PP.PpSlideLayout.ppLayoutText : PP.PpSlideLayout.ppLayoutCustom;
        public PP.SlideShowTransition SlideShowTransition => this;
        O.MsoTriState PP.SlideShowTransition.Hidden => Reader.Tri(Hidden);
        /// <summary>
        /// EntryEffect here is only ppEffectCut or ppEffectNone. PowerPoint reports the transition
        /// effect that is actually set.
        /// </summary>
        public PP.PpEntryEffect EntryEffect => Transition ? PP.PpEntryEffect.ppEffectCut : PP.PpEntryEffect.ppEffectNone;
        public PP.Application Application => pres.App;
        internal Pres Presentation => pres;
        public void Select() => pres.App.Window.CurrentSlide = SlideIndex;
        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
            => Emf.Picture(FileName, FilterName, ScaleWidth, ScaleHeight, pres.SlideWidth, pres.SlideHeight, 0, 0,
                MasterSlide?.ShapeItems.Items.Concat(ShapeItems.Items) ?? ShapeItems.Items);
    }

    class ShapeList : PP.Shapes, PP.GroupShapes, PP.ShapeRange
    {
        internal readonly SlideImpl Slide;
        internal readonly List<ShapeImpl> Items = new List<ShapeImpl>();
        public ShapeList(SlideImpl slide) { Slide = slide; }

        public int Count => Items.Count;
        public PP.Shape this[object Index] => Index is string name ? Items.First(s => s.Name == name) : Items[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();

        public PP.Shape AddPicture(string FileName, O.MsoTriState LinkToFile, O.MsoTriState SaveWithDocument, float Left,
            float Top, float Width, float Height)
        {
            if (Width < 0 || Height < 0)
                using (var img = Image.FromFile(FileName))
                {
                    Width = Width < 0 ? img.Width * 72f / img.HorizontalResolution : Width;
                    Height = Height < 0 ? img.Height * 72f / img.VerticalResolution : Height;
                }
            int id = Items.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1;
            var pic = new ShapeImpl(this, id, "Picture " + id, O.MsoShapeType.msoPicture) { Left = Left, Top = Top, Width = Width, Height = Height };
            Items.Add(pic);
            return pic;
        }

        public PP.ShapeRange Range(object Index)
        {
            var range = new ShapeList(Slide);
            var keys = Index is Array a ? a.Cast<object>() : Index == null ? Items.Cast<object>() : new[] { Index };
            foreach (var k in keys)
                range.Items.Add(k is ShapeImpl s ? s : (ShapeImpl)this[k]);
            return range;
        }

        /// <summary>Moves the range's shapes of one slide into a new group shape at the first one's place.</summary>
        public PP.Shape Group()
        {
            var list = Items[0].Owner;
            int at = list.Items.IndexOf(Items[0]);
            int id = list.Items.Select(s => s.Id).Max() + 1;
            var g = new ShapeImpl(list, id, "Group " + id, O.MsoShapeType.msoGroup)
            {
                Left = Items.Min(s => s.Left), Top = Items.Min(s => s.Top),
                Width = Items.Max(s => s.Left + s.Width) - Items.Min(s => s.Left),
                Height = Items.Max(s => s.Top + s.Height) - Items.Min(s => s.Top)
            };
            foreach (var s in Items)
            {
                list.Items.Remove(s);
                s.Owner = g.Children;
                s.Parent = g;
                g.Children.Items.Add(s);
            }
            list.Items.Insert(Math.Min(at, list.Items.Count), g);
            return g;
        }
    }

    class Link : PP.ActionSetting, PP.Hyperlink
    {
        internal PP.PpActionType Kind = PP.PpActionType.ppActionNone;
        internal O.MsoHyperlinkType LinkType;
        internal Func<string> Display = () => "";
        public PP.PpActionType Action => Kind;
        public PP.Hyperlink Hyperlink => Kind == PP.PpActionType.ppActionNone ? null : this;
        public string Address { get; internal set; } = "";
        public string SubAddress { get; internal set; } = "";
        public string TextToDisplay => Display();
        public O.MsoHyperlinkType Type => LinkType;
    }

    /// <summary>PowerPoint's action settings: one for a mouse click and one for a mouse over.</summary>
    class Actions : PP.ActionSettings
    {
        readonly Link click;
        readonly Link over = new Link();
        public Actions(Link click) { this.click = click ?? new Link(); }
        public PP.ActionSetting this[PP.PpMouseActivation Index] => Index == PP.PpMouseActivation.ppMouseClick ? click : over;
        public IEnumerator GetEnumerator() => new[] { click, over }.GetEnumerator();
    }

    class Fill : PP.FillFormat, PP.LineFormat, PP.ColorFormat, O.GradientStops
    {
        internal O.MsoFillType FillType = O.MsoFillType.msoFillSolid;
        internal bool Shown;
        internal int Rgb, Back = 0xFFFFFF;
        internal List<int> Stops = new List<int>();
        public O.MsoFillType Type => FillType;
        public O.MsoTriState Visible => Reader.Tri(Shown);
        public PP.ColorFormat ForeColor => this;
        public PP.ColorFormat BackColor => new Rgb(Back);
        public int RGB => Rgb;
        public O.GradientStops GradientStops => this;
        int O.GradientStops.Count => Stops.Count;
        O.GradientStop O.GradientStops.this[int Index] => new Rgb(Stops[Index - 1]);
    }

    class Rgb : PP.ColorFormat, O.ColorFormat2, O.GradientStop
    {
        public Rgb(int rgb) { RGB = rgb; }
        public int RGB { get; }
        public O.ColorFormat2 Color => this;
    }

    class ShapeImpl : PP.Shape, PP.PlaceholderFormat, PP.OLEFormat, PP.TextEffectFormat, PP.AnimationSettings,
        PP.PictureFormat, PP.TextFrame, PP.TextFrame2, O.ThreeDFormat, PP.Table, PP.Rows, PP.Columns
    {
        internal ShapeList Owner;
        internal readonly ShapeList Children;
        internal ShapeImpl Parent;
        internal TextBody Body;
        internal PP.PpPlaceholderType? Placeholder;
        internal string ProgId;
        internal Link Click;
        internal Fill FillFmt = new Fill(), LineFmt = new Fill();
        internal bool Hidden, Animated, Chart;
        internal PP.PpMediaType Media = PP.PpMediaType.ppMediaTypeOther;
        internal O.MsoAutoShapeType AutoShape = O.MsoAutoShapeType.msoShapeRectangle;
        internal ShapeImpl[,] Cells;
        internal byte[] ImageData;

        public ShapeImpl(ShapeList owner, int id, string name, O.MsoShapeType type)
        {
            Owner = owner;
            Id = id;
            Name = name;
            Type = type;
            Children = new ShapeList(owner?.Slide);
        }

        public string Name { get; }
        public int Id { get; }
        public float Left { get; internal set; }
        public float Top { get; internal set; }
        public float Width { get; internal set; }
        public float Height { get; internal set; }
        public float Rotation { get; set; }
        public O.MsoTriState Visible => Reader.Tri(!Hidden);
        public O.MsoShapeType Type { get; internal set; }
        public O.MsoTriState HasTextFrame => Reader.Tri(Body != null);
        /// <summary>Every shape answers with a frame; one that holds no text has no text.</summary>
        public PP.TextFrame TextFrame => this;
        public PP.TextFrame2 TextFrame2 => Body == null ? null : this;
        public O.MsoTriState HasTable => Reader.Tri(Cells != null);
        public PP.Table Table => Cells == null ? null : this;
        public O.MsoTriState HasChart => Reader.Tri(Chart);
        /// <summary>
        /// HasDiagram is always false in this stub. PowerPoint returns true for a shape that holds
        /// a diagram.
        /// </summary>
        public O.MsoTriState HasDiagram => O.MsoTriState.msoFalse;
        public PP.GroupShapes GroupItems => Type == O.MsoShapeType.msoGroup ? Children : null;
        public PP.Shape ParentGroup => Parent;
        public string AlternativeText { get; set; } = "";
        public PP.OLEFormat OLEFormat => ProgId == null ? null : this;
        public string ProgID => ProgId;
        FormControl control;
        /// <summary>An ActiveX form control ("Forms.*") answers with its properties; other objects with none.</summary>
        public object Object => control ?? (control = ProgId != null && ProgId.StartsWith("Forms.") ? new FormControl { Name = Name, Width = Width, Height = Height } : null);
        public PP.TextEffectFormat TextEffect => Body == null || Body.Text.Length == 0 ? null : this;
        public string FontName => Body.RunAt(0).Font;
        public string Text => Body.Text;
        public PP.ActionSettings ActionSettings => new Actions(Click);
        public PP.AnimationSettings AnimationSettings => this;
        public O.MsoTriState Animate => Reader.Tri(Animated);
        public PP.PlaceholderFormat PlaceholderFormat => Placeholder == null ? null : this;
        PP.PpPlaceholderType PP.PlaceholderFormat.Type => Placeholder.Value;
        public PP.FillFormat Fill => FillFmt;
        public PP.LineFormat Line => LineFmt;
        public PP.PictureFormat PictureFormat => this;
        internal float[] Crop = new float[4];
        public float CropLeft => Crop[0];
        public float CropTop => Crop[1];
        public float CropRight => Crop[2];
        public float CropBottom => Crop[3];
        public O.MsoAutoShapeType AutoShapeType => AutoShape;
        /// <summary>
        /// ShapeStyle is always msoShapeStyleNotAPreset here. PowerPoint reports the preset style
        /// applied to the shape.
        /// </summary>
        public O.MsoShapeStyleIndex ShapeStyle => O.MsoShapeStyleIndex.msoShapeStyleNotAPreset;
        public PP.PpMediaType MediaType => Media;
        public int ZOrderPosition => Owner.Items.IndexOf(this) + 1;

        public void ZOrder(O.MsoZOrderCmd ZOrderCmd)
        {
            var list = Owner.Items;
            int i = list.IndexOf(this);
            list.RemoveAt(i);
            switch (ZOrderCmd)
            {
                case O.MsoZOrderCmd.msoBringToFront: i = list.Count; break;
                case O.MsoZOrderCmd.msoSendToBack: i = 0; break;
                case O.MsoZOrderCmd.msoBringForward: i = Math.Min(i + 1, list.Count); break;
                case O.MsoZOrderCmd.msoSendBackward: i = Math.Max(i - 1, 0); break;
            }
            list.Insert(i, this);
        }

        public void Select(O.MsoTriState Replace)
        {
            var sel = Owner.Slide.Presentation.App.Window.Selected.Items;
            if (Replace != O.MsoTriState.msoFalse)
                sel.Clear();
            sel.Add(this);
        }

        /// <summary>
        /// Copy does nothing in this stub. PowerPoint puts the shape on the clipboard.
        /// </summary>
        public void Copy() { }
        public void Delete() => Owner.Items.Remove(this);

        public void Export(string PathName, PP.PpShapeFormat Filter, int ScaleWidth, int ScaleHeight, PP.PpExportMode ExportMode)
            => Emf.Picture(PathName, Filter.ToString(), ScaleWidth, ScaleHeight, Width, Height, Left, Top, new[] { this });

        public PP.ShapeRange Ungroup()
        {
            var range = new ShapeList(Owner.Slide);
            int at = Owner.Items.IndexOf(this);
            Owner.Items.Remove(this);
            foreach (var s in Children.Items)
            {
                s.Owner = Owner;
                s.Parent = null;
                Owner.Items.Insert(at++, s);
                range.Items.Add(s);
            }
            return range;
        }

        // Text frame (PowerPoint's TextFrame and TextFrame2 over one body)
        public PP.TextRange TextRange => Body.All();
        O.TextRange2 PP.TextFrame2.TextRange => Body.All();
        public O.MsoTriState HasText => Reader.Tri(Body != null && Body.Text.Length > 0);
        public O.MsoTextOrientation Orientation { get => Body.Orientation; set => Body.Orientation = value; }
        public float MarginTop => Body.MarginTop;
        public O.ThreeDFormat ThreeD => this;
        /// <summary>
        /// Both bevel types are always msoBevelNone here. PowerPoint reports the bevel set on the
        /// shape.
        /// </summary>
        public O.MsoBevelType BevelTopType => O.MsoBevelType.msoBevelNone;
        public O.MsoBevelType BevelBottomType => O.MsoBevelType.msoBevelNone;

        // Table
        public PP.Rows Rows => this;
        public PP.Columns Columns => this;
        int PP.Rows.Count => Cells.GetLength(0);
        int PP.Columns.Count => Cells.GetLength(1);
        public PP.Cell Cell(int Row, int Column) => new CellImpl(Cells[Row - 1, Column - 1]);

        /// <summary>The shape and, for a group or table, the shapes inside it, in drawing order.</summary>
        internal IEnumerable<ShapeImpl> Flatten()
        {
            yield return this;
            var inner = Cells?.Cast<ShapeImpl>().Distinct() ?? Children.Items.SelectMany(c => c.Flatten());
            foreach (var s in inner)
                if (s != null && !s.Hidden)
                    yield return s;
        }
    }

    /// <summary>The properties of an ActiveX form control that callers read by name (plain defaults).</summary>
    public class FormControl
    {
        public string Name { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public int MaxLength { get; set; }
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public bool Value { get; set; }
        public ControlFont Font { get; } = new ControlFont();
        public int ForeColor { get; set; }
        public int BackColor { get; set; } = 0xFFFFFF;
        public string GroupName { get; set; } = "";
        public int Alignment { get; set; } = 1;
    }

    /// <summary>A form control's font (the size is a decimal, as the ActiveX control gives it).</summary>
    public class ControlFont
    {
        public string Name { get; set; } = "Calibri";
        public decimal Size { get; set; } = 11;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
    }

    class CellImpl : PP.Cell
    {
        public CellImpl(ShapeImpl shape) { Shape = shape; }
        public PP.Shape Shape { get; }
    }
}
