/*
 * Lists every table found in the Word document and lets the user give each one a type (0
 * presentation, 1 column headers, 2 column and row headers, 3 complex), header counts, a summary
 * and a linearize direction, all stored in the table's metadata through SetMetaAtt. LoadData
 * resets the counters, fills lstTables through LoadTablesInfo and LoadTable, then selects the
 * first item. That selection fires LstTables_SelectedValueChanged, which saves the previous table
 * and shows the new one in the WPF frmTables view hosted in an ElementHost. NextTask and
 * PreviousTask step through the list, saving and validating as they go, and the last table
 * triggers a check of all tables. Any caught exception is logged and sets _exceptionHit, after
 * which most methods return early until btnReload_Click clears it; a
 * PAWUnsupportedFeatureException has its message kept and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;
using Application = Microsoft.Office.Interop.Word.Application;
using Rectangle = Microsoft.Office.Interop.Word.Rectangle;

using System.Windows.Forms.Integration;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Tables
{
    /// <summary>
    /// Verifier for the tables of the document.
    /// </summary>
    /// 
    [Plugin(PluginType.Verifier)]
    public class frmTablesInfo : VerifierBase
    {
        public override bool CanAffectOtherVerifier { get { return true; } }
        /// <summary>
        /// Holds TableValidationInformation items in the order TableUtility.GetTablesinDocument
        /// returned them; LoadData also assigns it to the base lstData.
        /// </summary>
        protected System.Windows.Forms.ListBox lstTables;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Four fixed items whose Index is the table type code written to the ntype metadata;
        /// SelectedTableType reads that index back.
        /// </summary>
        protected System.Windows.Forms.ListView lvwTableType;
        protected System.Windows.Forms.ImageList imageList3;
        protected TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Hosts the WPF frmTables view inside this WinForms form; it fills the last row of
        /// tableLayoutPanel1.
        /// </summary>
        private ElementHost _elementHost;
        /// <summary>
        /// The WPF view holding the header counters, summary box, linearize radio buttons and the
        /// panels that HandleTableTypeChange shows or hides per type.
        /// </summary>
        private frmTables _frmTables;

        /// <summary>
        /// The table whose settings are on screen; set in LstTables_SelectedValueChanged and read
        /// by HandleTableTypeChange, the complex branch of SaveTableSetting, btnSettings_Click and
        /// the WPF change handlers.
        /// </summary>
        private TableValidationInformation SelectedTable = null;
        /// <summary>
        /// Once set by a caught exception, loading, saving and type handling return early, and the
        /// validation paths report success so the wizard can move on; only btnReload_Click resets
        /// it.
        /// </summary>
        private bool _exceptionHit = false;
        /// <summary>
        /// Message of the last PAWUnsupportedFeatureException, shown again whenever the user
        /// selects a type or presses a key in the type list after a failure.
        /// </summary>
        private string _exceptionUserMsg = null;
        protected System.Windows.Forms.ImageList imageList2;

        #region Miscellaneous Functions
        /// <summary>
        /// Running display number for list items, reset to 0 in LoadData and incremented before
        /// each item is built, so the first table is shown as number 1.
        /// </summary>
        private int _tableIndex = 0;

        /// <summary>
        /// Wraps one Word table with its loaded TableInformation and the display number used by
        /// ToString, which gives the MSG_TABLE resource text followed by a space and the number,
        /// e.g. " 3" for the third table.
        /// </summary>
        private class TableValidationInformation
        {
            /// <summary>
            /// Result of TableUtility.LoadTable; supplies RowCount, ColumnCount,
            /// ContainsMisalignedCells and Type, which validation and type handling read.
            /// </summary>
            public TableInformation TableInfo;
            /// <summary>
            /// Display number only; separate from the tableIndex position that is passed on to
            /// TableUtility.LoadTable.
            /// </summary>
            readonly int _tableIndex;

            public Microsoft.Office.Interop.Word.Table WordTable { get; set; }

            /// <summary>
            /// index is the display number; tableIndex and tablesCount are the 1-based position and
            /// total count that LoadTable receives unchanged.
            /// </summary>
            public TableValidationInformation(int pageNo, Rectangle rect, Microsoft.Office.Interop.Word.Table wordTable, int index, bool forceReload,
                                              int tableIndex, int tablesCount)
            {
                WordTable = wordTable;
                var tblRange = wordTable.Range;

                // Tables outside a text frame story are loaded with page 0 and no rectangle; only
                // text frame tables pass the page number and boundary on.
                if (tblRange.StoryType != Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory)
                {
                    TableInfo = TableUtility.LoadTable(0, null, wordTable, tblRange, forceReload, tableIndex, tablesCount);
                }
                else
                {
                    TableInfo = TableUtility.LoadTable(pageNo, rect, wordTable, tblRange, forceReload, tableIndex, tablesCount);
                }
                _tableIndex = index;
            }

            public override string ToString()
            {
                return ResourceManager.GetString("MSG_TABLE") + " " + _tableIndex.ToString();
            }
        }

        protected int _tableCount = 0;
        /// <summary>
        /// base.InitializeComponent runs first, then the local one that creates _frmTables, so the
        /// WPF handlers can only be wired after both. If anything here throws, the exception is
        /// logged and _exceptionHit is set, which leaves the verifier inert until a reload.
        /// </summary>
        public frmTablesInfo()
        {
            try
            {
                base.InitializeComponent();
                //Added WindowsFormsHost code for supporting other form components
                InitializeComponent();
                // Keeps at most one type selected, so SelectedTableType's first selected index is
                // the only one.
                lvwTableType.MultiSelect = false;
                // Default text for the misaligned-cells box; LoadTable replaces it with an
                // exception message when loading fails.
                _frmTables.rtbMisalignedCells.Text = ResourceManager.GetString("ERROR_TABLE_MISALIGNED");
                _frmTables.btnAllTablesPresentation.Click += btnAllTablesPresentation_Click;
                // Reload, settings and all-presentation buttons live in the WPF view but are
                // handled by this form.
                _frmTables.btnReload.Click += btnReload_Click;
                _frmTables.btnSettings.Click += btnSettings_Click;
                _frmTables.mltSummary.TextChanged += mltSummary_MuliLnaguageTextChanged;
                // Both radio buttons share one handler, which stores "H" or "V" from the
                // horizontal button's state, so checking either records the current choice.
                _frmTables.rb_Linearize_Horzintally.Checked += rb_Linearize_Horzintally_CheckedChanged;
                _frmTables.rb_LineraizeVertically.Checked += rb_Linearize_Horzintally_CheckedChanged;
                // Lets Enter insert a line break in the summary box instead of being taken by the
                // surrounding form.
                _frmTables.mltSummary.PreviewKeyDown += PreviewKeyDown;
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                _exceptionHit = true;
            }
        }

        /// <summary>
        /// Handles only Return; any other key passes through untouched.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Added to allow Enter to be entered into Multilanguage
            System.Windows.Controls.TextBox txtBox = sender as System.Windows.Controls.TextBox;
            if(e.Key == System.Windows.Input.Key.Return)
            {
                // Enter adds the newline at the caret and moves the caret after it.
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(txtBox);
                // Marks the key handled so the text box and host do not process the same Enter
                // again after the line break is inserted.
                e.Handled = true;
            }    
        }

        /// <summary>
        /// Index 0 to 3 of the selected type item, or -1 when none is selected, for example right
        /// after the list is cleared or before a table is shown.
        /// </summary>
        protected int SelectedTableType
        {
            get
            {
                foreach (ListViewItem item in lvwTableType.Items)
                {
                    if (item.Selected) return item.Index;
                }
                return -1;
            }
        }

        /// <summary>
        /// Load and display the table.
        /// </summary>
        /// <param name="pageNo">Page number.</param>
        /// <param name="rect">Table boundary.</param>
        /// <param name="table">Table object.</param>
        /// <param name="forceReload">Reload default table type?</param>
        private void LoadTable(int pageNo, Rectangle rect, TableUtility.TableInfo table, bool forceReload, int tableIndex, int tablesCount)
        {
            // After an earlier failure no more tables are added, so a single bad table stops
            // loading of the rest.
            if (_exceptionHit) return;

            try
            {
                var t = table.Table;
                // Create metadata if doesn't exist.
                if (!t.IsMetaDataExist())
                {
                    // Tables with no metadata get default settings before they are wrapped and
                    // loaded below.
                    TableUtility.CreateDefaultSetting(t);
                }

                // Incremented before the item is built, so display numbers start at 1 and skip no
                // loaded table.
                _tableIndex++;
                // The page number from TableInfo wins when positive, otherwise the argument is
                // used; a null rect falls back to table.Rect. LoadTablesInfo always passes 0 and
                // null, so for those calls both values come from the TableInfo.
                var item = new TableValidationInformation((table.PageNo > 0 ? table.PageNo : pageNo), rect ?? table.Rect,
                                       t, _tableIndex, forceReload, tableIndex, tablesCount);
                lstTables.Items.Add(item);
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                _exceptionHit = true;
                // On failure the all-presentation button is hidden and the exception text is shown
                // in the misaligned-cells box; only PAWUnsupportedFeatureException is rethrown,
                // others are swallowed.
                _frmTables.btnAllTablesPresentation.Visibility = System.Windows.Visibility.Hidden;
                _frmTables.rtbMisalignedCells.Text = e.Message;
                _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Visible;
                if (e is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = e.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// Load Tables from the document
        /// </summary>
        /// <param name="forceReload">Reload default table type?</param>
        private void LoadTablesInfo(bool forceReload)
        {
            // Skipped after an earlier failure, which leaves lstTables empty when called from
            // LoadData.
            if (_exceptionHit) return;
            try
            {
                //Remove reorder start
                try
                {
                    // Wrapped in its own empty catch so a failure here never stops table loading.
                    TableUtility.TableCleanStoryRange(WordConverter.WDoc); // to remove order before the page
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch { }
                //Remove reorder end
                TableUtility.ResetdocumentTables();
                List<TableUtility.TableInfo> tables = TableUtility.GetTablesinDocument();
                int l = tables.Count;
                // Passes j + 1 and l as 1-based position and total. Null entries are skipped but
                // still counted, so for [A, null, B] A gets position 1 and B position 3, while
                // their display numbers are 1 and 2.
                for (int j = 0; j < l; j++) // every tables in the pages
                {
                    TableUtility.TableInfo t = tables[j];
                    if (t == null) continue;
                    LoadTable(0, null, t, forceReload, j + 1, l);
                }
                // The type list and both header counters are enabled only when at least one table
                // was loaded.
                var enable = lstTables.Items.Count > 0;
                lvwTableType.Enabled = enable;
                _frmTables.HeaderColumns.IsEnabled = enable;
                _frmTables.HeaderRows.IsEnabled = enable;
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                _exceptionHit = true;
                if (e is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = e.Message;
                    throw;
                }
            }
            finally
            {
                // Runs even on failure, clearing the status that LoadData set with
                // MSG_LOADING_TABLE.
                Globals.StatusEvent(-1f, -1, null);
            }
        }

        /// <summary>
        /// Load table setting.
        /// </summary>
        /// <param name="tbl">Table info.</param>
        private void LoadTableSetting(TableValidationInformation tbl)
        {
            if (_exceptionHit) return;
            try
            {
                // The stored type code picks which list item to select below.
                int tblType = Convert.ToInt16(tbl.WordTable.GetMetaAtt(enMetaTags.ntype));
                // Tables with misaligned cells are forced to presentation and the list is
                // disabled, because HandleTableTypeChange refuses any other type for them.
                if (tbl.TableInfo.ContainsMisalignedCells)
                {
                    lvwTableType.Items[0].Selected = true;
                    lvwTableType.Enabled = false;
                }
                else
                {
                    lvwTableType.Enabled = true;
                    // Selecting an item raises lvwTableType_ItemSelectionChanged, which calls
                    // HandleTableTypeChange(true) and may reset the header counters to type
                    // defaults.
                    if (tblType >= 0)
                    {
                        lvwTableType.Items[tblType].Selected = true;
                    }
                    else
                    {
                        // A negative stored type selects presentation and moves focus to the list
                        // so the user can choose.
                        lvwTableType.Items[0].Selected = true;
                        lvwTableType.Select();
                    }
                }

                // Loaded after the type selection so the stored counts overwrite the defaults the
                // selection handler set.
                _frmTables.HeaderRows.SetValue(Convert.ToInt16(tbl.WordTable.GetMetaAtt(enMetaTags.nHdrRows)));
                _frmTables.HeaderColumns.SetValue(Convert.ToInt16(tbl.WordTable.GetMetaAtt(enMetaTags.nHdrCols)));
                _frmTables.mltSummary.Text = tbl.WordTable.GetMetaAtt(enMetaTags.summary);
                // Only an exact "H" or "V" checks a button; any other stored value leaves both
                // unchecked.
                _frmTables.rb_Linearize_Horzintally.IsChecked = (tbl.WordTable.GetMetaAtt(enMetaTags.linearizeAll) == "H" ? true : false);
                _frmTables.rb_LineraizeVertically.IsChecked = (tbl.WordTable.GetMetaAtt(enMetaTags.linearizeAll) == "V" ? true : false);
                // Reapplies panel visibility and type metadata without resetting the counters just
                // loaded.
                HandleTableTypeChange(false);
            }
            catch (Exception e)
            {
                _exceptionHit = true;
                ErrorLogger.LogException(e);
                if (e is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = e.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// Save table setting.
        /// </summary>
        /// <param name="tbl">Table info.</param>
        /// <returns>True if no data exception; otherwise false.</returns>
        private bool SaveTableSetting(TableValidationInformation tbl)
        {
            // Returns false after an earlier failure, so callers treat the save as rejected.
            if (_exceptionHit) return false;
            try
            {
                // No type selected: the user is told and false keeps the wizard on this table.
                if (SelectedTableType == -1)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_TABLE_TYPE"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // The type is written before the header checks, so it stays stored even if the
                // no-headers check below rejects the table.
                tbl.WordTable.SetMetaAtt(enMetaTags.ntype, SelectedTableType.ToString());

                // For complex tables the counters are rebuilt from SelectedTable's metadata cells
                // marked header "yes": scope Column adds a header column, Row adds a header row,
                // any other scope adds one to both. Two Column cells plus one unscoped cell give 3
                // columns and 1 row.
                if (SelectedTableType == 3)
                {
                    //Change headers rows/columns counter to zero if the table is complex
                    _frmTables.HeaderRows.Value = _frmTables.HeaderColumns.Value = 0;
                    XmlNodeList headerCells = SelectedTable.WordTable.GetMetaData().SelectNodes("descendant::cell");

                    //to remove default zero rows and columns in a complex table update from UI
                    foreach (XmlNode node in headerCells)
                    {
                        if (node.GetXMLAttributeValue(enMetaTags.header) == "yes")
                            if (node.GetXMLAttributeValue(enMetaTags.scope) == "Column")
                                _frmTables.HeaderColumns.Value += 1;
                            else if (node.GetXMLAttributeValue(enMetaTags.scope) == "Row")
                                _frmTables.HeaderRows.Value += 1;
                            else
                            {
                                _frmTables.HeaderRows.Value += 1;
                                _frmTables.HeaderColumns.Value += 1;
                            }
                    }

                }
                // Any non-presentation type with zero header rows and zero header columns is
                // rejected; hasHdrPageTag becomes "0" and the counts, summary and linearize values
                // are not written.
                if (SelectedTableType > 0 && _frmTables.HeaderRows.Value == 0 && _frmTables.HeaderColumns.Value == 0)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HEADERS"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tbl.WordTable.SetMetaAtt(enMetaTags.hasHdrPageTag, "0");
                    return false;
                }
                tbl.WordTable.SetMetaAtt(enMetaTags.nHdrRows, _frmTables.HeaderRows.Value.ToString());
                tbl.WordTable.SetMetaAtt(enMetaTags.nHdrCols, _frmTables.HeaderColumns.Value.ToString());
                tbl.WordTable.SetMetaAtt(enMetaTags.summary, _frmTables.mltSummary.Text);
                // Anything other than a checked horizontal button stores "V".
                tbl.WordTable.SetMetaAtt(enMetaTags.linearizeAll, (_frmTables.rb_Linearize_Horzintally.IsChecked.Value? "H": "V"));
            }
            catch (Exception e)
            {
                // Exceptions other than PAWUnsupportedFeatureException are swallowed here and the
                // method still reaches return true, with _exceptionHit now set.
                ErrorLogger.LogException(e);
                _exceptionHit = true;
                if (e is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = e.Message;
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Handle table type selection change event.
        /// </summary>
        /// <param name="bSetDefault">Should we set default headers?</param>
        /// <returns>False if data error; otherwise true.</returns>
        private bool HandleTableTypeChange(bool bSetDefault)
        {
            // Returns false after a failure or when no table is shown, which makes the selection
            // handler fall back to presentation.
            if (_exceptionHit) return false;
            if (SelectedTable == null) return false;

            try
            {
                var tblType = SelectedTableType;
                // The summary box is enabled for every type except presentation.
                _frmTables.mltSummary.IsEnabled = true;
                switch (tblType)
                {
                    case 0: // presentation table
                        _frmTables.mltSummary.IsEnabled = false;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Hidden;

                        // A presentation table with misaligned cells shows the misaligned-cells
                        // message instead of the presentation options.
                        if (SelectedTable.TableInfo.ContainsMisalignedCells)
                        {
                            _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                            _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;
                            _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;

                    case 1: // table with header columns.
                        // Defaults are applied only when the user picks the type (bSetDefault
                        // true), not when stored settings are being shown.
                        if (bSetDefault)
                        {
                            _frmTables.HeaderRows.Value = 1;
                            _frmTables.HeaderColumns.Value = 0;
                        }
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Visible;
                        // Type 1 hides the column counter and its label; only header rows apply.
                        _frmTables.HeaderColumns.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.txtBlockColumnHeaders.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case 2: // table with header rows and columns.
                        // Type 2 defaults to one header row and one header column.
                        if (bSetDefault)
                        {
                            _frmTables.HeaderRows.Value = 1;
                            _frmTables.HeaderColumns.Value = 1;
                        }
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Visible;
                        _frmTables.HeaderColumns.Visibility = System.Windows.Visibility.Visible;
                        _frmTables.txtBlockColumnHeaders.Visibility = System.Windows.Visibility.Visible;
                        break;

                    // Complex tables show only the complex panel; their header counts come from
                    // the cell metadata, edited through btnSettings_Click.
                    case 3:// complex table
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Visible;
                        break;
                }

                // A misaligned table with any non-presentation type returns false before any
                // metadata is written.
                if (SelectedTable.TableInfo.ContainsMisalignedCells && tblType > 0)
                {
                    return false;
                }
                // Writes the type code, sets hasHdrPageTag to "1" and mirrors the type into
                // TableInfo.Type.
                SelectedTable.WordTable.SetMetaAtt(enMetaTags.ntype, tblType.ToString());
                SelectedTable.WordTable.SetMetaAtt(enMetaTags.hasHdrPageTag, "1");
                SelectedTable.TableInfo.Type = tblType;
                return true;
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                _exceptionHit = true;
                if (e is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = e.Message;
                    throw;
                }
                // Other exceptions end in false, with _exceptionHit set.
                return false;
            }
        }

        /// <summary>
        /// Validate data for given table
        /// </summary>
        /// <param name="tblInfo">Given TableInformation</param>
        /// <param name="t">Table Item</param>
        /// <returns>
        /// true if validation successful
        /// false if error found.
        /// </returns>
        private bool ValidateData(TableValidationInformation tblInfo, int t)
        {

            // Check if the table type has been selected by the user accepting defauld or his own setting.
            if (tblInfo.WordTable.GetMetaAtt(enMetaTags.ntype) == null)
            {
                // A table with no stored type has never been given one and fails validation.
                lstTables.SelectedIndex = t;
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_TABLE_TYPE"),
                    ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            int iHeaderCells = 0;
            int iCols = 0;
            int iRows = 0;
            // iHeaderCells holds the parsed type code; -1 fails, and an unparsable value leaves 0,
            // which is then checked like a non-complex table.
            if (int.TryParse(tblInfo.WordTable.GetMetaAtt(enMetaTags.ntype), out iHeaderCells))
            {
                if (iHeaderCells == -1)
                {
                    lstTables.SelectedIndex = t;
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_TABLE_TYPE"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

            }


            if (iHeaderCells != 3) // don't do headcell checking with complex headers
            {
                if (tblInfo.WordTable.GetMetaAtt(enMetaTags.nHdrRows) != null)
                {
                    if (int.TryParse(tblInfo.WordTable.GetMetaAtt(enMetaTags.nHdrRows), out iRows))
                    {
                        // Header rows may equal the table's row count but not exceed it: 5 header
                        // rows in a 4-row table fails, 4 passes.
                        if (iRows > tblInfo.TableInfo.RowCount)
                        {
                            lstTables.SelectedIndex = t;
                            TopMostMessageBoxEx.Show("Invalid number of rows containing Column Headers.",
                                ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }

                if (tblInfo.WordTable.GetMetaAtt(enMetaTags.nHdrCols) != null)
                {
                    if (int.TryParse(tblInfo.WordTable.GetMetaAtt(enMetaTags.nHdrCols), out iCols))
                    {
                        // The same bound applies to header columns against ColumnCount.
                        if (iCols > tblInfo.TableInfo.ColumnCount)
                        {
                            lstTables.SelectedIndex = t;
                            TopMostMessageBoxEx.Show("Invalid number of columns containing Row Headers.",
                                ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Validate all table data.
        /// </summary>
        /// <returns>True if no exception; otherwise false.</returns>
        private bool ValidateData()
        {
            // Reports success after an earlier failure so this verifier does not block the wizard.
            if (_exceptionHit) return true;
            Application wApp = null;
            try
            {
                for (int t = 0; t < lstTables.Items.Count; t++)
                {
                    var tbl = lstTables.Items[t] as TableValidationInformation;
                    // wApp is taken from the first table only to record that at least one table
                    // was checked.
                    if (wApp == null) wApp = tbl.TableInfo.WordTable.Application;
                    // Stops at the first invalid table; that table is left selected by the
                    // per-table check.
                    if (!ValidateData(tbl, t)) return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                return false;
            }

            bool allValid = true;
            // The cross-table check runs only when the list has tables; an empty list counts as
            // valid.
            if (wApp != null)
                allValid = TableUtility.AllTablesVerified(dataCach);
            return allValid;
        }
        #endregion

        #region Interface Methods

        /// <summary>
        /// Load table data.
        /// </summary>
        public override void LoadData()
        {
            // Order matters: the counter is reset and the list cleared before loading, or numbers
            // would continue from the last load.
            _tableIndex = 0;
            _frmTables.panTable.Visibility = System.Windows.Visibility.Hidden;
            lstData = lstTables;
            lstData.Items.Clear();
            Globals.StatusEvent(-1, -1, ResourceManager.GetString("MSG_LOADING_TABLE"));
            LoadTablesInfo(false);

            // Select first table
            if (lstTables.Items.Count > 0) lstTables.SelectedItem = lstTables.Items[0];
            dataCach.Save();
            // The empty-list message replaces the table panel, which stays hidden until a table is
            // selected.
            if (lstTables.Items.Count == 0) ShowMessage(ResourceManager.GetString("MSG_NO_TABLES_FOUND"));
            else HideMessage();

            SelectCurrentTask();
        }

        /// <summary>
        /// Show next table in the list; if it's the last table then go to next task.
        /// </summary>
        /// <returns>False if this step doesn't change wizard task.</returns>
        public override bool NextTask()
        {
            // Returns true to stay inside this verifier (a check failed or the next table was
            // shown) and false to let the wizard move on (no tables, the last table passed, or a
            // failure).
            bool nextTask = false;

            if (_exceptionHit)
            {
                // After an earlier failure the checkpoint's title attribute is set to "no" and its
                // key attribute removed.
                xCheckPoint.SetXMLAttributeValue(enMetaTags.stitle, "no");
                xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.sKey.ToString());
                return false;
            }

            try
            {
                // Paired with RestoreFocus in the finally block so every return path puts focus
                // back.
                SaveFocus();
                // If there are no tables found then simply raise the end of the task.
                if (lstTables.Items.Count == 0)
                {
                    // With no tables the checkpoint is emptied and the wizard moves on.
                    xCheckPoint.RemoveAll();
                    return false;
                }
                // If no table has been selected then don't raise the end of task.
                if (lstTables.SelectedIndex < 0)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_SELECT_TABLE"),
                                           ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }
                // Check data validity
                var tbl = (TableValidationInformation)lstTables.SelectedItem;
                // In screen reader mode the Word table is selected so assistive software reads it.
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes) tbl.TableInfo.WordTable.Select();

                // Saving comes before validation so the check reads the values just written from
                // the form.
                if (!SaveTableSetting(tbl))
                {
                    return true;
                }

                if (!ValidateData(tbl, lstTables.SelectedIndex))
                    return true;

                // If this is not the last table then stay on this task and show next table, else raise the end of the task.
                if (lstTables.SelectedIndex < lstTables.Items.Count - 1)
                {
                    // Moving the selection fires LstTables_SelectedValueChanged, which saves this
                    // table again and shows the next.
                    lstTables.SelectedIndex++;
                }
                else
                {
                    nextTask = true;
                    // On the last table every table is validated; a failure keeps the wizard here.
                    if (!ValidateData()) return true;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                _exceptionHit = true;

                //Due to exception in this verifier always force the User to exit PAW
                xCheckPoint.SetXMLAttributeValue(enMetaTags.stitle, "no");
                xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.sKey.ToString());
                return false;
            }
            finally
            {
                RestoreFocus();
            }

            // Reached only after moving to another table; the title attribute is removed and the
            // wizard stays.
            if (!nextTask)
            {
                xCheckPoint.Attributes.RemoveNamedItem(enMetaTags.stitle.ToString());
                return true;
            }
            // Here nextTask is true, so this always returns false.
            return !nextTask;
        }

        /// <summary>
        /// Open previous table
        /// </summary>
        /// <returns>False if this step doesn't change wizard task.</returns>
        public override bool PreviousTask()
        {
            // Already at the first table, or nothing selected, so the wizard handles the step
            // back.
            if (lstTables.SelectedIndex <= 0) return false;

            lstTables.SelectedIndex--;
            return true;
        }

        /// <summary>
        /// Visibility of this form has been changed.
        /// </summary>
        /// <param name="reloadData">Reload data?</param>
        /// <returns>True if this task is applicable for the current document.</returns>
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            // Loads only when asked; otherwise the list keeps its current items.
            if (reloadData) LoadData();
            return IsApplicable;
        }

		/// <summary>
        /// Check to see if it's OK to Deactivate parent form.
        /// </summary>
        /// 
		public override bool CanDeactivate
		{
			// Saves the shown table, then validates all tables unless the base is resetting; after
			// a failure it always allows deactivation.
			get
			{
				if (_exceptionHit)
				{
					return true;
				}
				var tbl = (TableValidationInformation)lstTables.SelectedItem;
				if (tbl != null)
				{
				    SaveTableSetting(tbl);
				}

				return (!base.Resetting ? this.ValidateData() : true);
			}
		}

        /// <summary>
        /// Hides the form and returns true when resetting, after a failure, or when all tables
        /// validate; otherwise stays visible.
        /// </summary>
        public override bool Deactivate()
        {
            if (_exceptionHit)
            {
                Visible = false;
                return true;
            }
            if (this.Resetting || ValidateData())
            {
                Visible = false;
                return true;
            }
            return false;
        }

        public override VerifierBrowseMode BrowseMode
        {
            // Stored in this assembly's settings and saved on every change, so it survives
            // restarts.
            get { return Properties.Settings.Default.BrowseMode; }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        public override bool IsApplicable
        {
            get
            {
                // No window means no check; AlwaysStop and AlwaysSkip override the scan; any table
                // in the main document applies at once.
                if (WordConverter.WWin == null) return false;
                if (BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
                if (BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
                if (WordConverter.WDoc.Tables.Count > 0) return true;
                TableUtility.ResetdocumentTables();
                // document tab has possible tables?
                int noOfPages = WordConverter.WWin.Panes[1].Pages.Count;
                int i = 1;
                while (i <= noOfPages)
                {
                    List<PageRectInfo> pageRects = WordConverter.GetPageRectCache(i);
                    if (pageRects == null) { i++; continue; }
                    int noOfRects = pageRects.Count;
                    int j = 1;
                    while (j <= noOfRects)
                    {
                        PageRectInfo pageRect = pageRects[j - 1];
                        // Only valid text rectangles in text frame stories are searched; the first
                        // such rectangle containing a table makes the check apply.
                        if (pageRect.IsValid == false) { j++; continue; }
                        if (pageRect.RectangleType != Microsoft.Office.Interop.Word.WdRectangleType.wdTextRectangle) { j++; continue; }
                        if (pageRect.StoryType != Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory) { j++; continue; }
                        if (pageRect.RectangleRange.Tables.Count > 0)
                            return true;
                        j++;
                    }
                    i++;
                }
                return false;
            }
        }

        #endregion


        #region settings
        public override void LoadSetting()
        {
            // Registers BrowseMode under the navigation category; its InternalName "BrowseMode" is
            // the key GetSettingValue and SetSettingValue use.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode",
                            typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                            ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the setting by the property's InternalName.
            e.Value = Word.Verifiers.Tables.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Word.Verifiers.Tables.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Saves at once so the change persists.
            Word.Verifiers.Tables.Properties.Settings.Default.Save();
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Method is called every time new table is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> </param>
        public void LstTables_SelectedValueChanged(object sender, EventArgs e)
        {
            // Ignores selection changes after a failure, including those made by
            // btnAllTablesPresentation_Click.
            if (_exceptionHit) return;

            try
            {
                SaveFocus();
                TableValidationInformation tbl = (TableValidationInformation)lstTables.SelectedItem;

                // Reselecting the table already shown returns without saving or reloading.
                if (SelectedTable != null && tbl != null && (SelectedTable == tbl)) return;

                // Save changes from previous table.
                if (SelectedTable != null) SaveTableSetting(SelectedTable);

                // When the selection is cleared the previous table has been saved, but
                // SelectedTable still points at it.
                if (lstTables.SelectedItem == null) return;

                // The table panel becomes visible only once a table is actually shown.
                _frmTables.panTable.Visibility = System.Windows.Visibility.Visible;
                SelectedTable = (TableValidationInformation)lstTables.SelectedItem;

                //Activate Scrolling
                object toStart = true;
                // Scrolls the Word window so the start of the table is in view.
                WordConverter.WWin.ScrollIntoView(SelectedTable.TableInfo.WordTable.Range, ref toStart);
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                    SelectedTable.TableInfo.WordTable.Select();
                LoadTableSetting(SelectedTable);

                // Keeps the base task number in step with the list index.
                CurrentTaskNo = lstTables.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                if (ex is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }
            finally
            {
                RestoreFocus();
            }
        }

        /// <summary>
        /// Type images 0 to 3 are plain and 4 to 7 their checked versions, so selecting adds 4 and
        /// deselecting subtracts 4; item 2 goes from image 2 to 6. If HandleTableTypeChange(true)
        /// fails, presentation is selected again, which raises this handler once more for item 0.
        /// </summary>
        public void lvwTableType_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_exceptionHit)
            {
                if (_exceptionUserMsg != null)
                {
                    TopMostMessageBoxEx.Show(_exceptionUserMsg, ResourceManager.GetString("APPLICATION_NAME"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                if (e.IsSelected)
                {
                    e.Item.ImageIndex += 4;
                    if (!HandleTableTypeChange(true))
                    {
                        lvwTableType.Items[0].Selected = true;
                        lvwTableType.Select();
                    }
                }
                else e.Item.ImageIndex -= 4;
            }
        }

        /// <summary>
        /// Pressing h or H opens help for the selected type. A HelpFile that is not an http or
        /// https address is prefixed with the VerifiersLocation registry value and "help/Word/",
        /// then a type anchor is added. With no type selected the title stays empty and the URL is
        /// only the prefix.
        /// </summary>
        public void lvwTableType_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_exceptionHit)
            {
                if (_exceptionUserMsg != null)
                {
                    TopMostMessageBoxEx.Show(_exceptionUserMsg, ResourceManager.GetString("APPLICATION_NAME"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                try
                {
                    if (e.KeyChar == 'h' || e.KeyChar == 'H')
                    {
                        string url = string.Empty;
                        if (verifierInfo.HelpFile.StartsWith("http://") == false && verifierInfo.HelpFile.StartsWith("https://") == false)
                            url = RegistryUtility.GetValue("VerifiersLocation") + "help/Word/";
                        string title = "";
                        switch (SelectedTableType)
                        {
                            case 0:
                                title = "Presentation tables...";
                                url = url + verifierInfo.HelpFile + "#presentation_table";
                                break;
                            case 1:
                                title = "Column Headers Table...";
                                url = url + verifierInfo.HelpFile + "#col_header_table";
                                break;
                            case 2:
                                title = "Column and Row Headers Table ...";
                                url = url + verifierInfo.HelpFile + "#col_row_header_table";
                                break;
                            case 3:
                                title = "Other Tables ...";
                                url = url + verifierInfo.HelpFile + "#other_table";
                                break;
                        }
                        var helpform = new InformationForm(title, url);
                        helpform.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    _exceptionHit = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Selects each table in turn, which saves and shows it, then selects presentation, which
        /// runs HandleTableTypeChange and stores type 0. The last table stays selected.
        /// </summary>
        public void btnAllTablesPresentation_Click(object sender, EventArgs e)
        {
            if (_exceptionHit) return;

            try
            {
                for (int i = 0; i < lstTables.Items.Count; i++)
                {
                    lstTables.SelectedIndex = i;
                    lvwTableType.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
            }
            _frmTables.btnAllTablesPresentation.Focus();
        }

        public void btnReload_Click(object sender, EventArgs e)
        {
            // Clears the failure flag first so LoadData can run the full load path again.
            _exceptionHit = false;
            try
            {
                LoadData();
                lstTables.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                if (ex is PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// Opens the complex table dialog modally with the selected table's TableInfo and
        /// SelectedTable's metadata node.
        /// </summary>
        public void btnSettings_Click(object sender, EventArgs e)
        {
            var settingsForm = new frmComplexTable();

            settingsForm.Table = (lstTables.SelectedItem as TableValidationInformation).TableInfo;
            settingsForm.VerificationXmlNode = SelectedTable.WordTable.GetMetaData();
            settingsForm.ShowDialog();
            _frmTables.btnSettings.Focus();
        }

        /// <summary>
        /// Action event to save the Multilanguage typing
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void mltSummary_MuliLnaguageTextChanged(object sender, EventArgs e)
        {
            // Writes the summary to SelectedTable's metadata on every text change, not only when
            // the table is saved.
            SelectedTable.TableInfo.WordTable.SetMetaAtt(enMetaTags.summary, _frmTables.mltSummary.Text);
        }

        private void rb_Linearize_Horzintally_CheckedChanged(object sender, EventArgs e)
        {
            // Stores "H" when the horizontal button is checked, otherwise "V", no matter which
            // button raised the event.
            SelectedTable.TableInfo.WordTable.SetMetaAtt(enMetaTags.linearizeAll, (_frmTables.rb_Linearize_Horzintally.IsChecked.Value ? "H" : "V"));
        }

        private void rb_LineraizeVertically_CheckedChanged(object sender, EventArgs e)
        {      
        }

        // Choice box for table type
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Presentation", 0);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Column Headers", 1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Column and Row Headers", 2);
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Others", 3);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTablesInfo));
            this.lstTables = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lvwTableType = new System.Windows.Forms.ListView();
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._elementHost =  new System.Windows.Forms.Integration.ElementHost();
            this._frmTables = new frmTables();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstTables
            // 
            this.lstTables.AccessibleName = "List of Tables in Document";
            this.lstTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTables.FormattingEnabled = true;
            this.lstTables.Location = new System.Drawing.Point(3, 3);
            this.lstTables.MinimumSize = new System.Drawing.Size(20, 20);
            this.lstTables.Name = "lstTables";
            this.lstTables.Size = new System.Drawing.Size(779, 161);
            this.lstTables.TabIndex = 1;
            this.lstTables.SelectedValueChanged += new System.EventHandler(LstTables_SelectedValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 167);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(779, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select Table Type:";
            // 
            // lvwTableType
            // 
            this.lvwTableType.AccessibleName = "Select Table Type";
            this.lvwTableType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwTableType.HideSelection = false;
            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 4;
            listViewItem1.Tag = "0";
            listViewItem1.ToolTipText = "Click to indicate this is a presentation table which is used solely to format the" +
                " layout of document content.";
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 5;
            listViewItem2.Tag = "1";
            listViewItem2.ToolTipText = "Click to indicate the first row(s) in this table contains the headers of the colu" +
                "mns in subsequent rows.";
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 6;
            listViewItem3.Tag = "2";
            listViewItem3.ToolTipText = "Click to indicate the first row(s) in this table contains the headers of the colu" +
                "mns in subsequent rows and the the first column(s) contains the headers of the " +
                "rows in subsequent columns. ";
            listViewItem4.Checked = true;
            listViewItem4.StateImageIndex = 7;
            listViewItem4.Tag = "3";
            listViewItem4.ToolTipText = "Click to indicate the structure of this table is complex.";
            this.lvwTableType.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4});
            this.lvwTableType.LargeImageList = this.imageList3;
            this.lvwTableType.Location = new System.Drawing.Point(3, 183);
            this.lvwTableType.Name = "lvwTableType";
            this.lvwTableType.Size = new System.Drawing.Size(779, 89);
            this.lvwTableType.SmallImageList = this.imageList3;
            this.lvwTableType.TabIndex = 3;
            this.lvwTableType.UseCompatibleStateImageBehavior = false;
            this.lvwTableType.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvwTableType_ItemSelectionChanged);
            this.lvwTableType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvwTableType_KeyPress);
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "atable.bmp");
            this.imageList3.Images.SetKeyName(1, "atableType1.bmp");
            this.imageList3.Images.SetKeyName(2, "atableType2.bmp");
            this.imageList3.Images.SetKeyName(3, "atableType3.bmp");
            this.imageList3.Images.SetKeyName(4, "atable Checked.bmp");
            this.imageList3.Images.SetKeyName(5, "atableType1 checked.bmp");
            this.imageList3.Images.SetKeyName(6, "atableType2 Checked.bmp");
            this.imageList3.Images.SetKeyName(7, "atableType3 Checked.bmp");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "TableI.bmp");
            this.imageList2.Images.SetKeyName(1, "Row.bmp");
            this.imageList2.Images.SetKeyName(2, "Cell.bmp");
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._elementHost, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lstTables, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lvwTableType, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40.24237F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 59.75763F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(785, 523);
            this.tableLayoutPanel1.TabIndex = 0;
            // _elementHost
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 278);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(779, 242);
            this._elementHost.TabIndex = 13;
            this._elementHost.Child = _frmTables;
            // 
            // frmTablesInfo
            // 
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(785, 523);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTablesInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
