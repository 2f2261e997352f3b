/*
 * Scans every slide of the open PowerPoint presentation for visible text shapes and table cells
 * whose font and background colors fail a contrast check, and lists them so the user can step
 * through them. LoadData drives the scan: for text shapes it asks the OpenXML processor for a
 * color scheme, and when the background reads as white it exports an overlapping shape to a
 * temporary JPG and averages the pixels under the text with GetDominantColor; tables go to
 * ProccessTableContrast, which checks each cell. Each flagged item becomes a ShapeInfo tagged by
 * SetShapeDefault and stored in shapes, whose order matches the list box entries, so a selected
 * index selects the matching shape. BrowseMode, kept in user settings, decides together with the
 * item count what Activate and IsApplicable report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using static GarsaNex.PAW.Converters.PowerPoint.PPUtility;
using GarsaNex.PAW.Common;
using CommonFunctions = GarsaNex.PAW.Common.CommonFunctions;
using System.Drawing;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Microsoft.Office.Core;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.ColorContrast
{
    /// <summary>
    /// The color contrast verifier form
    /// </summary>
    [PluginAttribute(PluginType.Verifier)]
    public partial class  frmColorContrast : VerifierBase
    {
        /// <summary>
        /// Flagged items in the order they were found; index i here matches list box item i, which
        /// lstStyles_SelectedIndexChanged relies on. The list is rebuilt from empty on each
        /// LoadData.
        /// </summary>
        private List<ITaggableObject> shapes;
        public frmColorContrast()
        {
            base.InitializeComponent();
            InitializeComponent();
            
        }
        /// <summary>
        /// Averages red, green and blue over the rectangle after clipping it to the bitmap's right
        /// and bottom edges, and returns an opaque color; pixel alpha is ignored. The result is a
        /// mean, not the most frequent color: pixels (255,0,0) and (0,0,255) give (127,0,127).
        /// </summary>
        public static Color GetDominantColor(Bitmap bitmap, int startX, int startY, int width, int height)
        {
            // Ensure the area is within the bounds of the bitmap
            int endX = Math.Min(bitmap.Width, startX + width);
            // Clipping example: for a bitmap 100 pixels wide, startX 80 and width 40 give endX
            // 100, so only 20 columns are read.
            int endY = Math.Min(bitmap.Height, startY + height);

            // Initialize color component counts
            int redSum = 0;
            int greenSum = 0;
            int blueSum = 0;
            int pixelCount = 0;

            // Loop through each pixel in the defined area
            for (int x = startX; x < endX; x++)
            {
                for (int y = startY; y < endY; y++)
                {
                    Color pixelColor = bitmap.GetPixel(x, y);
                    redSum += Convert.ToInt32(pixelColor.R);
                    greenSum += Convert.ToInt32(pixelColor.G);
                    blueSum += Convert.ToInt32(pixelColor.B);
                    // pixelCount counts only the pixels actually read, so the averages are divided
                    // by the clipped area rather than by width times height.
                    pixelCount++;
                }
            }

            // Calculate average color
            if (pixelCount > 0)
            {
                // Integer division truncates, so a red sum of 255 over 2 pixels gives 127.
                redSum /= pixelCount;
                greenSum /= pixelCount;
                blueSum /= pixelCount;
                return Color.FromArgb(255, (byte)redSum, (byte)greenSum, (byte)blueSum);
            }
            else
            {
                // When the clipped rectangle is empty, because it starts at or past an edge or has
                // zero width or height, the result is opaque black.
                return Color.FromArgb(255, 0, 0, 0); // Return black if no pixels are found
            }
        }
        /// <summary>
        /// Load the color contrast data into memory so that
        /// toggling is efficient
        /// </summary>
        public override void LoadData()
        {
            try
            {
                // Records whether the document was out of editing mode before the scan, so it can
                // be saved back to that state at the end.
                bool bDocIsNotEditing = !Globals.CONVERTER.IsEditing();
                // Busy is switched on here and switched off in the outer finally, so it is cleared
                // even when the scan throws.
                Globals.BusyEvent(true);
                IOpenXMLProcessor openXMLProcessor = null;
                try
                {
                    // The processor reads the presentation file at FullFilePath; its lookups are
                    // keyed by the slide number and by the shape and table counters kept below.
                    using (openXMLProcessor = new OpenXMLProcessor(OpenXMLProcessor.FullFilePath))
                    {
                        this.shapes = new List<ITaggableObject>();
                        lstStyles.Items.Clear();
                        lstData = lstStyles;
                        // Iterate through the shapes in the slide
                        int nSlideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                        // PowerPoint collections are 1-based, so the loop runs from 1 through
                        // Count inclusive.
                        for (int nSlide = 1; nSlide <= nSlideCount; nSlide++)
                        {

                            Slide slide = null;
                            // Progress is reported before the slide is examined, so slides skipped
                            // as empty still advance the status.
                            Globals.StatusEvent(nSlide, nSlideCount, ResourceManager.GetString("MSG_LOADING_DATA"));

                            slide = PowerPointConverter.PPWin.Presentation.Slides[nSlide];
                            if (slide == null || slide.Shapes == null || slide.Shapes.Count <= 0)
                            {
                                continue;
                            }
                            // shapeNo is the 1-based position of the shape on the slide and is
                            // incremented before the visibility check, so hidden shapes still take
                            // a number; tableIndex counts only table shapes on this slide.
                            int shapeNo=0;
                            int tableIndex = 0;

                            foreach (Shape shape in slide.Shapes)
                            {
                                shapeNo++;
                                if (shape.Visible == MsoTriState.msoFalse)
                                {
                                    continue;
                                }
                                // Only placeholders, text boxes, text effects and tables are
                                // checked; every other shape type is passed over.
                                if (shape.Type == MsoShapeType.msoPlaceholder || shape.Type == MsoShapeType.msoTextBox || shape.Type == MsoShapeType.msoTextEffect || shape.Type == MsoShapeType.msoTable)
                                {
                                    CommonFunctions.ShapeColorScheme shapeColorScheme = null;

                                    // Shapes whose text is empty or whitespace only get no color
                                    // scheme, so they are never flagged.
                                    if (shape.HasTextFrame == MsoTriState.msoTrue)
                                    {
                                        if (String.IsNullOrWhiteSpace(shape.TextFrame.TextRange.Text) == false)
                                        {
                                            shapeColorScheme = openXMLProcessor.GetShapeBackColor(nSlide, shapeNo, shape);
                                        }
                                    }
                                    else if (shape.HasTable == MsoTriState.msoTrue)
                                    {
                                        // tableIndex is incremented before the call, so the first
                                        // table on a slide is passed as 1.
                                        tableIndex++;
                                        // Failing cells come back as their cell shapes, and each
                                        // becomes its own list entry; the table shape itself is
                                        // never added.
                                        List<Shape> shapeList = ProccessTableContrast(openXMLProcessor, shape, nSlide,tableIndex);
                                        if (shapeList == null)
                                        {
                                            continue;
                                        }
                                        shapeList.ForEach(shape_ =>
                                        {
                                            var shapeData = new ShapeInfo(slide, shape_, shape_, null, lstStyles, -1);
                                            SetShapeDefault(slide, shapeData);
                                            // The tag chosen by SetShapeDefault is replaced, so
                                            // every table cell entry is listed as "[Table Cell]".
                                            shapeData.PDFTag = "[Table Cell]";
                                            shapes.Add(shapeData);
                                        });
                                        // The table case ends here, so the text-shape contrast
                                        // test below never runs for table shapes.
                                        continue;
                                    }
                                    

                                    // A null scheme means the shape had no text frame with text,
                                    // or a table path was taken, and it is not tested.
                                    if (shapeColorScheme != null)
                                    {
                                        Color foreColor = shapeColorScheme.FontColor;
                                        Color backgroundColor = shapeColorScheme.BackColor;

                                        // When the reported background is white, it is replaced by
                                        // the average color sampled from the first visible
                                        // non-placeholder shape that overlaps this one; if none
                                        // overlaps, white is kept.
                                        if(backgroundColor == Color.White)
                                        {
                                            foreach (Shape backShape_ in slide.Shapes)
                                            {
                                                // Placeholders and the shape itself are never used
                                                // as the sample source, even when they overlap it.
                                                if (backShape_.Type == MsoShapeType.msoPlaceholder || backShape_.Id == shape.Id)
                                                {
                                                    continue;
                                                }
                                                // Vertical overlap test: either this shape's top
                                                // lies within the other shape's span, or the other's
                                                // top lies within this shape's span, with touching
                                                // edges counting. Example: top 100 height 50 and top
                                                // 140 height 200 overlap, since 140 lies between 100
                                                // and 150.
                                                if(  
                                                    (backShape_.Top <= shape.Top && shape.Top <= backShape_.Top + backShape_.Height) ||
                                                    (backShape_.Top >= shape.Top && backShape_.Top <= shape.Top + shape.Height)
                                                    )
                                                {
                                                    // The same test on the horizontal axis; both axes
                                                    // must overlap before the other shape is sampled.
                                                    if(
                                                        (shape.Left >= backShape_.Left && shape.Left <= backShape_.Left + backShape_.Width) ||
                                                        (backShape_.Left >= shape.Left && backShape_.Left <= shape.Left + shape.Width)
                                                       )
                                                    {
                                                        // The JPG gets a new GUID file name in the temp
                                                        // folder, and nothing here deletes it afterwards.
                                                        string tempPath = Path.GetTempPath();
                                                        string backImageFile= Path.Combine(tempPath, Guid.NewGuid().ToString() + ".jpg");
                                                        // An overlapping hidden shape does not end the
                                                        // search; only the first visible overlapping shape
                                                        // is exported, and the break below stops the loop
                                                        // after sampling it.
                                                        if (backShape_.Visible == MsoTriState.msoTrue)
                                                        { 
                                                            backShape_.Export(backImageFile, PpShapeFormat.ppShapeFormatJPG, 0, 0, PpExportMode.ppRelativeToSlide);
                                                            using (Bitmap backImage = new Bitmap(backImageFile))
                                                            {
                                                                // The sample rectangle starts at the horizontal and
                                                                // the vertical distance between the two shapes,
                                                                // taken as absolute values. It has the shape's own
                                                                // width and height, in slide points truncated to
                                                                // int. GetDominantColor clips it to the bitmap.
                                                                backgroundColor = GetDominantColor(backImage, 
                                                                    Math.Abs(Convert.ToInt32(shape.Left - backShape_.Left)),
                                                                    Math.Abs(Convert.ToInt32(backShape_.Top - shape.Top)),
                                                                    Convert.ToInt32(shape.Width),
                                                                    Convert.ToInt32(shape.Height)
                                                                    );
                                                            }

                                                            // Later overlapping shapes are not examined once one
                                                            // has been sampled, whatever their stacking order.
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Only shapes that fail HasContrastIssue are kept, each
                                        // wrapped in a ShapeInfo that receives its default PDF
                                        // tag.
                                        if (CommonFunctions.CommonFuntions.HasContrastIssue(foreColor, backgroundColor))
                                        {
                                            var shapeData = new ShapeInfo(slide, shape, shape, null, lstStyles, -1);
                                            SetShapeDefault(slide, shapeData);
                                            shapes.Add(shapeData);
                                        }
                                    }

                                }

                            }
                        }
                        // Put the contrast issues in the verify window
                        lstStyles.Items.Clear();
                        // The list box is refilled from shapes in order, and each ShapeInfo stores
                        // the index its item received, so the list position and the shapes index
                        // stay equal.
                        lstData = lstStyles;
                        for (int i = 0; i < shapes.Count; i++)
                        {
                            shapes[i].ListIndex = lstStyles.Items.Add(shapes[i]);

                        }
                        // With results, the first item is selected, which raises
                        // SelectedIndexChanged and selects that shape in PowerPoint; with none,
                        // the not-applicable message is shown.
                        if (lstStyles.Items.Count > 0)
                        {
                            lstStyles.SelectedIndex = 0;
                            base.HideMessage();
                        }
                        else
                        {
                            base.ShowMessage(ResourceManager.GetString("MSG_NOT_APPLICABLE_CONTRAST_ELEMENTS"));
                        }
                        // If doc is not editting... put it back into NO Editting mode.
                        if (bDocIsNotEditing)
                        {
                            Globals.CONVERTER.SaveOfficeDoc(true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The list box was cleared at the start and is filled only after all slides
                    // are scanned, so a failure during the scan leaves it empty; the error is
                    // logged and a minor-error message is shown.
                    if (openXMLProcessor != null)
                    {
                        openXMLProcessor.Dispose();
                    }
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
                // Runs whether the load succeeded or failed.
                SelectCurrentTask();
            }
            finally
            {
                // Clears the progress status and busy state in every case, including when an
                // exception escapes the inner catch.
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }
        }

        /// <summary>
        /// Checks every cell row by row, left to right, and returns the cell shapes failing
        /// HasContrastIssue; the list is empty, not null, when none fail. The background starts
        /// from the OpenXML scheme for (slide, table, row, column) and is replaced by the cell fill
        /// only when the scheme says white and the fill is not white. The font color read from the
        /// cell is used only when the scheme allows overwriting.
        /// </summary>
        private List<Shape> ProccessTableContrast(IOpenXMLProcessor openXMLProcessor, Shape shape, int slideIndex, int tableIndex)
        {
            List<Shape> shapeList = new List<Shape>();

            Microsoft.Office.Interop.PowerPoint.Table table = shape.Table;

            // Iterate through each row
            for (int rowIndex = 1; rowIndex <= table.Rows.Count; rowIndex++)
            {
                // Iterate through each column in the row
                for (int columnIndex = 1; columnIndex <= table.Columns.Count; columnIndex++)
                {
                    // Rows and columns are 1-based, and every grid position is visited once.
                    Microsoft.Office.Interop.PowerPoint.Cell cell = table.Cell(rowIndex, columnIndex);

                    if (cell.Shape.HasTextFrame == MsoTriState.msoTrue)
                    {

                        // Stays null when the font color cannot be read, which leaves the scheme's
                        // font color in place.
                        System.Drawing.Color? fontColor = null;

                        if (cell.Shape.HasTextFrame == MsoTriState.msoTrue)
                        {
                            try
                            {
                                // For example, a value of 0x0000FF becomes pure red (R 255, G 0, B
                                // 0) after FromOle.
                                var intColor = cell.Shape.TextFrame2.TextRange.Font.Fill.ForeColor.RGB;
                                // Office gives the colour as 0x00BBGGRR.
                                fontColor = System.Drawing.ColorTranslator.FromOle(intColor);
                            }
                            catch
                            {
                            }
                        }

                        var schemeColor = openXMLProcessor.GetCellShapeShcemeColor(slideIndex, tableIndex, rowIndex, columnIndex);

                        // The fill color comes in the same 0x00BBGGRR form: 0xFFFFFF is white and
                        // is ignored below, while 0x000080 becomes (128,0,0).
                        var backColor = System.Drawing.ColorTranslator.FromOle(cell.Shape.Fill.ForeColor.RGB);
                        // A non-white scheme background always wins; the fill is used only when
                        // the scheme reports white and the fill is some other color.
                        if (backColor.ToArgb() != System.Drawing.Color.White.ToArgb() && schemeColor.BackColor == System.Drawing.Color.White)
                        {
                            schemeColor.BackColor = backColor;
                        }

                        // Without the scheme's permission the scheme's own font color is kept,
                        // even when the cell's font color was read.
                        if (fontColor.HasValue && schemeColor.CanOverwriteFontColor)
                        {
                            schemeColor.FontColor = fontColor.Value;
                        }

                        if (CommonFunctions.CommonFuntions.HasContrastIssue(schemeColor.FontColor, schemeColor.BackColor))
                        {
                            // The cell's shape, not the table, is collected, so each failing cell
                            // is listed and selected on its own.
                            shapeList.Add(cell.Shape);
                        }

                    }
                }
            }

            return shapeList;
        }

        /// <summary>
        /// Gives an item without a tag a PDF structure tag, testing in order: footer, slide number
        /// and date placeholder names give "[Artifact]", form labels "P", form fields "Form",
        /// images "Figure"; on a title-layout slide the title gets "H1" and the subtitle "H2";
        /// elsewhere names starting "Title" give "H2" and "Subtitle" "H3"; anything left becomes
        /// "P". The first match wins, so title-layout slides never reach the name tests.
        /// </summary>
        private void SetShapeDefault(Slide slide, ShapeInfo si)
        {
            // Only an empty tag is filled in; an existing tag is left unchanged.
            if (si.PDFTag == "")
            {
                try
                {
                    if (si.shape.Name.StartsWith("Footer Placeholder"))
                    {
                        si.PDFTag = "[Artifact]";
                    }
                    else if (si.shape.Name.StartsWith("Slide Number Placeholder"))
                    {
                        si.PDFTag = "[Artifact]";
                    }
                    else if (si.shape.Name.StartsWith("Date Placeholder"))
                    {
                        si.PDFTag = "[Artifact]";
                    }
                    else if (PPUtility.IsFormLabel(si.shape) == true)
                    {
                        si.PDFTag = "P";
                    }
                    else if (PPUtility.IsFormField(si.shape) == true)
                    {
                        si.PDFTag = "Form";
                    }
                    else if (PPUtility.IsImage(si.shape) == true)
                    {
                        si.PDFTag = "Figure";
                    }
                    else if (slide.Layout == PpSlideLayout.ppLayoutTitle)
                    {
                        // On a title-layout slide, a shape that is neither title nor subtitle
                        // keeps an empty tag here and becomes "P" below.
                        if (si.IsTitle == true) { si.PDFTag = "H1"; }
                        else if (si.IsSubTitle == true) { si.PDFTag = "H2"; }
                    }
                    else if (si.shape.Name.StartsWith("Title"))
                    {
                        si.PDFTag = "H2";
                    }
                    else if (si.shape.Name.StartsWith("Subtitle"))
                    {
                        si.PDFTag = "H3";
                    }

                    // Default.  If all other attempts have failed, make it a paragraph
                    if (si.PDFTag == "")
                    {
                        si.PDFTag = "P";
                    }

                }
                catch (System.NotImplementedException)
                {
                    // A NotImplementedException from these checks leaves the tag as it was at that
                    // point, possibly empty, and skips the "P" default.
                    ;
                }
            }
            // Set Bookmarks for headings
            if (si.IsBookMarkSet == false)
            {
                // Heading tags H1 to H3 turn the bookmark on, unless IsBookMarkSet is already
                // true.
                if (si.PDFTag == "H1" || si.PDFTag == "H2" || si.PDFTag == "H3")
                {
                    si.IsBookMark = true;
                }
            }

        }

        /// <summary>
        /// Keeps CurrentTaskNo and the selected PowerPoint shape in step with the list, relying on
        /// shapes and list items sharing indexes. An index of -1, as after the list is cleared,
        /// makes the shapes lookup throw, and the exception is logged rather than raised.
        /// </summary>
        private void lstStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CurrentTaskNo = lstStyles.SelectedIndex;
                shapes[lstStyles.SelectedIndex].Select();
            }
            catch (System.Exception exc)
            {
                ErrorLogger.LogException(exc);
            }
        }

        #region Methods

        /// <summary>
        /// Move to next entry
        /// </summary>
        public override bool NextTask()
        {
            // Returns false when the list is empty or already on its last item; with no selection
            // it selects the first item. Each change of SelectedIndex raises SelectedIndexChanged,
            // which selects the matching shape.
            if (lstStyles.Items.Count > 0)
            {
                if (lstStyles.SelectedItem == null)
                {
                    lstStyles.SelectedIndex = 0;
                    return true;
                }
                if (lstStyles.SelectedIndex < lstStyles.Items.Count - 1)
                {
                    lstStyles.SelectedIndex = lstStyles.SelectedIndex + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Move to previous entry
        /// </summary>
        public override bool PreviousTask()
        {
            // With no selection (-1) or on the first item, nothing moves and false is returned.
            if (lstStyles.SelectedIndex > 0)
            {
                lstStyles.SelectedIndex = lstStyles.SelectedIndex - 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Activate The Verifier.
        /// </summary>
        /// <param name="reloadData">Does the data need to be reloaded</param>
        /// <returns>Success or not</returns>
        public override bool Activate(bool reloadData)
        {
            base.SaveFocus();
            this.Visible = true;
            // Without a reload, the result reflects the list as it was left by the last load.
            if (reloadData == true)
            {
                LoadData();
            }
            base.RestoreFocus();
            // Never and Always decide the result outright; any other mode, including the default
            // OnlyIfApplicable, returns true only when issues were found.
            if (this.BrowseMode == VerifierBrowseMode.Never) return false;
            if (this.BrowseMode == VerifierBrowseMode.Always) return true;
            return (lstStyles.Items.Count > 0);
        }

        /// <summary>
        /// Deactivate The Verifier.
        /// </summary>
        /// <returns>Success or not</returns>
        public override bool Deactivate()
        {
            this.Visible = false;
            return true;
        }
        /// <summary>
        /// Get and Set how to determine if the verifier is to be used
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                // Read from user-scoped settings, whose default value is OnlyIfApplicable.
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                // Each assignment saves the settings at once, so the change persists for the user.
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Purpose:    Register the verifier's settings
        /// Input:      None
        /// Output:     None
        /// Comments:	None
        /// </summary>
        public override void LoadSetting()
        {
            // Registers one setting whose internal name "BrowseMode" matches the Settings
            // property, so GetSettingValue and SetSettingValue can find it by that name; the last
            // argument is the negation of Globals.IsProfessional.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
                "BrowseMode",
                typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"),
                !Globals.IsProfessional));
        }
        /// <summary>
        /// Get a setting value from the verifier
        /// </summary>
        /// <param name="sender">The object invoking this method</param>
        /// <param name="e">Argument with name of setting whose value we want</param>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {

            // InternalName is used as the settings key, so it must match a property defined in
            // Settings, such as "BrowseMode"; an unknown name makes the settings indexer throw.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Save a setting from the verifier
        /// </summary>
        /// <param name="sender">The object invoking this method</param>
        /// <param name="e">Argument with name of setting and new value</param>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Writes and saves immediately, in the same way as the BrowseMode setter.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        #endregion Methods

        #region Property Accessors

        /// <summary>
        /// Determine if the verifier is applicable on the current file
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // Without a PowerPoint window the verifier never applies; Always and Never answer
                // without scanning.
                if (PowerPointConverter.PPWin == null) return false;
                if (this.BrowseMode == VerifierBrowseMode.Always) return true;
                if (this.BrowseMode == VerifierBrowseMode.Never) return false;
                // For other modes, each read of this property runs a full LoadData scan over every
                // slide and rebuilds the list.
                LoadData();
                return lstStyles.Items.Count > 0;
            }
        }


        #endregion Property Accessors

        private void frmColorContrast_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void lstStyles_KeyDown(object sender, KeyEventArgs e)
        {
            // In screen reader mode, any key pressed with no selection in a non-empty list focuses
            // the list, selects the first item and is consumed.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes) // If scrren reader.. NVDA focus issue requires this hack.
            {
                if (lstStyles.SelectedIndex < 0 && lstStyles.Items.Count > 0)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex = 0;
                    e.Handled = true; // suppress default key handling
                    return;
                }
            }
            // Up and Down move the selection by one and are always marked handled, so the list's
            // own handling does not move it again; at either end nothing changes, and other keys
            // fall through to default handling.
            if (e.KeyCode == Keys.Up)
            {
                // Scroll up... may or may not actually change the selected item
                if (lstStyles.SelectedIndex > 0)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex = lstStyles.SelectedIndex - 1;
                }
                e.Handled = true; // suppress default key handling
                return;
            }
            if (e.KeyCode == Keys.Down)
            {
                // Scroll down... may or may not actually change the selected item
                if (lstStyles.SelectedIndex < lstStyles.Items.Count - 1)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex = lstStyles.SelectedIndex + 1;
                }
                e.Handled = true; // suppress default key handling
                return;
            }
        }
    }
}
