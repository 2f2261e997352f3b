/*
 * Finds Word table cells whose font and background colours fail a contrast check, lists them in a
 * verifier panel, and lets the user step through them while the matching range is selected in
 * Word. LoadData and IsApplicable both call IsHeaderStyleUsed, which gets the document's tables
 * and passes them to ProcessTable. ProcessTable opens an OpenXMLProcessor, loads its table data,
 * and has GetTableContrastCells walk each cell by table, row and cell index. In listing mode every
 * failing cell becomes a StyleInfo item in lstStyles, while in applicability mode nothing is
 * listed and each table's scan stops at its first failing cell. BrowseMode is read from and saved
 * to the ColorContrast settings.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using static GarsaNex.PAW.Converters.Word.TableUtility;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.CommonFunctions;
using GarsaNex.PAW.Converters.Word.Verifiers.DuplicateLabelsandHeadings;
using GarsaNex.PAW.Converters.Word.Verifiers.DuplicateLabelsandHeadings.Properties;
using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;

namespace GarsaNex.PAW.Converters.Word.Verifiers.ColorContrast
{

    [Plugin(PluginType.Verifier)]
    public partial class frmColorContrast : VerifierBase
    {
        private TableLayoutPanel tableLayoutPanel1;
        private ListBox lstStyles;
        private TableLayoutPanel errorPanel;
        private PictureBox pboxWarning;
        private Label label1;
        private Label lblMessage;


        /// <summary>
        /// Shared between ProcessTable and GetTableContrastCells; it is only usable inside
        /// ProcessTable's using block, which disposes it.
        /// </summary>
        private OpenXMLProcessor _openXMLProcessor = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The base InitializeComponent runs before this form's own, and the warning image is
        /// loaded from an embedded resource afterwards.
        /// </summary>
        public frmColorContrast() {
            base.InitializeComponent();
            InitializeComponent();
            pboxWarning.Image = new System.Drawing.Bitmap(GarsaNex.PAW.Common.ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.warning2.jpg"));
        }
       
        
        /// <summary>
        /// Averages the RGB channels over a rectangle clipped to the bitmap, using integer
        /// division, and returns an opaque colour. For example, pixels (255,0,0) and (0,0,255) give
        /// (127,0,127). startX and startY must not be negative, because GetPixel throws for
        /// coordinates outside the bitmap.
        /// </summary>
        public static System.Drawing.Color GetDominantColor(Bitmap bitmap, int startX, int startY, int width, int height)
       
        {
            int totalRed = 0, totalGreen = 0, totalBlue = 0, pixelCount = 0;

            // Clipping means a rectangle running past the right or bottom edge only counts the
            // pixels inside the bitmap.
            int endX = Math.Min(bitmap.Width, startX + width), endY = Math.Min(bitmap.Height, startY + height);

            for (int x = startX; x < endX; x++)
            {
                for (int y = startY; y < endY; y++)
                {
                    Color pixelColor = bitmap.GetPixel(x, y);
                    totalRed += Convert.ToInt32(pixelColor.R);
                    totalGreen += Convert.ToInt32(pixelColor.G); 
                    totalBlue += Convert.ToInt32(pixelColor.B);
                    pixelCount++;
                }
            }

            // Guards the division when the clipped area is empty, for example when width is zero
            // or startX is past the bitmap's width; that case returns opaque black.
            if (pixelCount > 0)
            {
                totalRed /= pixelCount;
                totalGreen /= pixelCount;
                totalBlue /= pixelCount;
                return Color.FromArgb(255,(byte)totalRed, (byte)totalGreen, (byte)totalBlue);
            }

            return Color.FromArgb(255, 0, 0, 0);
        }


        /// <summary>
        /// Gathers the failing cells of every table into one list, in table order.
        /// </summary>
        private List<RangeInfoOpenXML> ProcessTable(bool isApplicableMode, List<TableInfo> tables)
        {
            List<RangeInfoOpenXML> ourStyles = new List<RangeInfoOpenXML>();
            // The processor is stored in the field so GetTableContrastCells can query it without
            // it being passed in.
            using (OpenXMLProcessor pr = _openXMLProcessor = new OpenXMLProcessor())
            {
                // Tables must be loaded before any GetCellShapeColor call.
                _openXMLProcessor.LoadTables();
                foreach (TableInfo originalTable in tables)
                {
                    Table table = originalTable.Table;
                    // The table's position in the list is used as its index into the processor's
                    // loaded tables, so both must list the tables in the same order.
                    ourStyles.AddRange(GetTableContrastCells(isApplicableMode, table,tables.IndexOf(originalTable)));
                   
                }
            }

            return ourStyles;
        }

        /// <summary>
        /// Zero-based row and cell counters are advanced by hand, so each Word cell is paired with
        /// the colours the processor holds at the same table, row and cell index.
        /// </summary>
        private List<RangeInfoOpenXML> GetTableContrastCells(bool isApplicableMode, Table table, int tableIndex)
        {
            List<RangeInfoOpenXML> ourStyles = new List<RangeInfoOpenXML>();

            int rowCounter = 0;

            foreach (Row row in table.Rows)
            {
                int cellCounter = 0;
                foreach (Cell cell in row.Cells)
                {
                    Range rng = cell.Range;

                    // The contrast decision uses these processor colours, not the Word font or
                    // shading read below.
                    var colors = _openXMLProcessor.GetCellShapeColor(tableIndex, rowCounter, cellCounter);

                    var dc = rng.Font;
                    int font = (int)dc.Color;
                    string text = rng.Text;
                    var shading = rng.Shading;
                    int bc = (int)shading.BackgroundPatternColor;
                    if (Common.CommonFunctions.CommonFuntions.HasContrastIssue(colors.FontColor, colors.BackColor))
                    {
                        RangeInfoOpenXML range = new RangeInfoOpenXML(rng);
                            ourStyles.Add(range);
                            // When only applicability is asked, one failing cell is enough, so the
                            // rest of this table is skipped.
                            if (isApplicableMode)
                                return ourStyles;
                    }

                    cellCounter++;
                }
                rowCounter++;
            }
            return ourStyles;
        }
        /// <summary>
        /// Looks for table cells whose text and background colours fail the contrast check; lists
        /// them unless only applicability is asked. True when any cell fails.
        /// </summary>
        private bool IsHeaderStyleUsed(bool isApplicableMode)
        {
            List<RangeInfoOpenXML> cells = ProcessTable(isApplicableMode, TableUtility.GetTablesinDocument());
            // Each list item wraps a StyleUtility whose name is range.ToString(), and that name
            // becomes the text shown in the list.
            if (!isApplicableMode)
                foreach (RangeInfoOpenXML range in cells)
                    lstStyles.Items.Add(new StyleInfo(new StyleUtility(null, null, null, range.ToString(), null, null, null, null), range, WordConverter.WordApp));
            return cells.Count > 0;
        }

        public override void LoadData()
        {
            try
            {
                // Taken before the scan: when the converter is not editing, the document is saved
                // once the scan is done.
                bool IsNeedToSave = !Globals.CONVERTER.IsEditing();
                // Points the base class at this list as its task data.
                lstData = lstStyles;
                Object start = WdCollapseDirection.wdCollapseStart;
                // Collapses the selection to its start so the scan does not begin with text
                // selected.
                WordConverter.WordApp.Selection.Collapse(ref start);
                // Cleared so that a reload does not add duplicate entries.
                lstStyles.Items.Clear();
                
                Cursor.Current = Cursors.WaitCursor;

                // The warning panel appears only when no failing cell is found.
                if (IsHeaderStyleUsed(false))
                    HideMessage();
                else
                {
                    ShowMessage(Common.ResourceManager.GetString("MSG_NOT_APPLICABLE_CONTRAST_ELEMENTS"));
                }

                if (IsNeedToSave) Globals.CONVERTER.SaveOfficeDoc(true);

                Cursor.Current = Cursors.Default;
                SelectCurrentTask();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown.
                ErrorLogger.LogException(ex);
            }
        }


        private void lstStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The task number is updated before the screen-reader check, so it tracks the
                // selection even when Word is not touched.
                CurrentTaskNo = lstStyles.SelectedIndex;

                if (GarsaNex.PAW.Common.Utilities.ScreenReaderMode == GarsaNex.PAW.Common.PropertiesForm.enYesNo.No)
                    return;

                try
                {
                    StyleInfo si = lstStyles.SelectedItem as StyleInfo;
                    // Null-conditional calls skip items that are not StyleInfo and items without a
                    // range.
                    si?.GetRangeInfo()?.Select();
                    CurrentTaskNo = lstStyles.SelectedIndex;
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }
                finally
                {
                    // Runs even if selecting in Word fails, so focus always comes back to the
                    // panel.
                    RestoreFocus();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }

        }

        /// <summary>
        /// Selects the first item when nothing is selected, otherwise moves one step forward. With
        /// 3 items and index 2, it returns false and the selection stays.
        /// </summary>
        public override bool NextTask()
        {
            if (lstStyles.Items.Count > 0)
            {
                if (lstStyles.SelectedItem == null)
                {
                    lstStyles.SelectedIndex = 0;
                    return true;
                }
                else
                    if (lstStyles.SelectedIndex < lstStyles.Items.Count - 1)
                {
                    lstStyles.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the selection is at index 0 or when nothing is selected (-1).
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstStyles.SelectedIndex > 0)
            {
                lstStyles.SelectedIndex--;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The return value says whether navigation should stop at this verifier. AlwaysSkip and
        /// AlwaysStop override the list contents, and any other mode stops only when issues are
        /// listed.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            SaveFocus();

            Visible = true;

            if (reloadData)
                LoadData();

            RestoreFocus();

            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;
            else
                return lstStyles.Items.Count > 0;

        }

        public override bool Deactivate()
        {
            Visible = false;
            return true;
        }

        /// <summary>
        /// Each set writes the value to the user settings straight away.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get {return ColorContrast.Properties.Settings.Default.BrowseMode;}
            set 
            { 
                ColorContrast.Properties.Settings.Default.BrowseMode = value;
                ColorContrast.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// With no Word window the answer is false before BrowseMode is checked. Only in the
        /// remaining mode is the document scanned, in applicability mode, and it is then saved when
        /// the converter is not editing.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null)
                    return false;
                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;
                bool IsNeedToSave = !Globals.CONVERTER.IsEditing();
                bool retVal = IsHeaderStyleUsed(true);
                if (IsNeedToSave) Globals.CONVERTER.SaveOfficeDoc(true);
                return retVal;
            }
        }

        /// <summary>
        /// Registers the BrowseMode entry for the settings grid. Its internal name matches the
        /// settings key that GetSettingValue and SetSettingValue use.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"),!Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the setting whose key is the property's internal name.
            e.Value = ColorContrast.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            ColorContrast.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Saved on each change so the value persists.
            ColorContrast.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// When the screen-reader mode setting is No and nothing is selected, the first key press
        /// selects item 0 and is swallowed. Up and Down are always marked handled, so at either end
        /// of the list they do nothing.
        /// </summary>
        private void lstStyles_KeyDown(object sender, KeyEventArgs e)
        {
            if (GarsaNex.PAW.Common.Utilities.ScreenReaderMode == GarsaNex.PAW.Common.PropertiesForm.enYesNo.No)
            {
                if (lstStyles.SelectedIndex < 0 && lstStyles.Items.Count > 0)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex = 0;
                    e.Handled = true;
                    return;
                }
            }
            if (e.KeyCode == Keys.Up)
            {
                if (lstStyles.SelectedIndex > 0)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex--;
                }
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (lstStyles.SelectedIndex < lstStyles.Items.Count - 1)
                {
                    lstStyles.Focus();
                    lstStyles.SelectedIndex++;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Disposes the designer components before handing off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pboxWarning = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lstStyles = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.errorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.errorPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lstStyles, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(675, 532);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // errorPanel
            // 
            this.errorPanel.AutoScroll = true;
            this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.errorPanel.ColumnCount = 2;
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 47F));
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 92.8839F));
            this.errorPanel.Controls.Add(this.pboxWarning, 0, 0);
            this.errorPanel.Controls.Add(this.lblMessage, 1, 0);
            this.errorPanel.Location = new System.Drawing.Point(3, 3);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.RowCount = 1;
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.errorPanel.Size = new System.Drawing.Size(667, 62);
            this.errorPanel.TabIndex = 0;
            this.errorPanel.Visible = false;
            // 
            // pboxWarning
            // 
            this.pboxWarning.AccessibleDescription = "Warning";
            this.pboxWarning.Location = new System.Drawing.Point(3, 10);
            this.pboxWarning.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pboxWarning.Name = "pboxWarning";
            this.pboxWarning.Size = new System.Drawing.Size(40, 40);
            this.pboxWarning.TabIndex = 4;
            this.pboxWarning.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Location = new System.Drawing.Point(50, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(614, 62);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(236, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Elements with color contrast issues :";
            // 
            // lstStyles
            // 
            this.lstStyles.AccessibleName = "List of Styles Used in Document";
            this.lstStyles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstStyles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstStyles.FormattingEnabled = true;
            this.lstStyles.ItemHeight = 16;
            this.lstStyles.Location = new System.Drawing.Point(3, 92);
            this.lstStyles.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.lstStyles.Name = "lstStyles";
            this.lstStyles.Size = new System.Drawing.Size(669, 437);
            this.lstStyles.TabIndex = 2;
            this.lstStyles.SelectedIndexChanged += new System.EventHandler(this.lstStyles_SelectedIndexChanged);
            this.lstStyles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstStyles_KeyDown);
            // 
            // frmColorContrast
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(675, 532);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmColorContrast";
            this.Opacity = 0D;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.errorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxWarning)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

    public partial class frmColorContrast : VerifierBase
    {
        /// <summary>
        /// A list item that pairs a display object with the range it refers to, so selecting the
        /// item can select that range in Word.
        /// </summary>
        private class StyleInfo
        {
            public object style;
            private readonly Microsoft.Office.Interop.Word.Application word;
            private readonly RangeInfoOpenXML _rangInfo;
            public StyleInfo(object style, RangeInfoOpenXML rangeInfo, Microsoft.Office.Interop.Word.Application word)
            {
                this.style = style;
                this.word = word;
                _rangInfo = rangeInfo;
            }
            /// <summary>
            /// The list box shows this text. If style is not a StyleUtility, the cast gives null
            /// and the Name access throws. Any exception returns the resource fallback name, and
            /// only an AccessViolationException is logged.
            /// </summary>
            public override string ToString()
            {
                try
                {
                    return (style as StyleUtility).Name;
                }
                catch(Exception ex)
                {
                    if (ex is AccessViolationException)
                        ErrorLogger.LogException(ex);;
                    return GarsaNex.PAW.Common.ResourceManager.GetString("MSG_STYLE_NO_NAME");
                }
            }
            public StyleUtility Style
            {
                get {return style as StyleUtility;}
            }

            /// <summary>
            /// Returns the range given to the constructor; it is never reassigned.
            /// </summary>
            public RangeInfoOpenXML GetRangeInfo()
            {
                return _rangInfo;
            }
        }
    }

}
