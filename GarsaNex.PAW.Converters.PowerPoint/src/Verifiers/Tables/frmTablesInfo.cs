/*
 * Each visible PowerPoint table that isn't tagged as an artifact gets one entry in a list, and
 * this verifier lets the user classify it as presentation, column-header, column-and-row-header or
 * other, with header counts, a summary and a linearization direction. The WinForms list and type
 * picker sit above a hosted WPF panel, _frmTables, which holds the detail controls. Changing the
 * list selection writes the controls back into the table being left (SaveTableSetting) and then
 * fills them from the new one (LoadTableSetting). Task navigation and deactivation validate the
 * stored values. Any caught exception sets _exceptionHit, which makes most handlers return early
 * until Reload clears it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PPUtility = GarsaNex.PAW.Converters.PowerPoint.PPUtility;

using PPInterop = Microsoft.Office.Interop.PowerPoint;

using Utility = GarsaNex.PAW.Common.Utilities;
using ResourceManager = GarsaNex.PAW.Common.ResourceManager;


using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
    [Plugin(PluginType.Verifier)]
    public partial class frmTablesInfo : VerifierBase
    {
        /// <summary>
        /// lstTables holds instances of this class, so the list shows ToString. TableInfo is the
        /// PPTable model that every save, load and validation reads and writes.
        /// </summary>
        class TableValidationInformation
        {
            public PPUtility.PPTable TableInfo;
            PPInterop.Shape _shape;
            PPInterop.Slide _slide;

            public TableValidationInformation(PPInterop.Slide slide, PPInterop.Shape shape)
            {
                _slide = slide;
                _shape = shape;
                // If the PPTable constructor throws, LoadTable logs the exception and rethrows it,
                // which aborts the whole scan in LoadTablesInfo.
                TableInfo = new PPUtility.PPTable(slide, shape);
            }

            /// <summary>
            /// The list shows the shape's name. If reading it through COM fails, for example
            /// because the shape no longer exists, the entry falls back to "Table".
            /// </summary>
            public override string ToString()
            {
                string name;
                try
                {
                    name = _shape.Name;
                }
                catch
                {
                    name = "Table";
                }

                return name;
            }

            /// <summary>
            /// This activates the slide, moves the active window to it by SlideIndex, and then
            /// selects the shape. Any failure along the way shows the document-changed warning
            /// instead of propagating.
            /// </summary>
            public void Select()
            {
                try
                {
                    _slide.Select();
                    PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(_slide.SlideIndex);
                    _shape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                }
                catch
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// SelectedTable is the table whose values the WPF controls currently show. It is the
        /// target SaveTableSetting writes to when the selection moves away. It is null after Reload
        /// until the first selection is made.
        /// </summary>
        TableValidationInformation SelectedTable = null;
        /// <summary>
        /// Once this flag is set, most handlers return at once. Only btnReload_Click clears it.
        /// _exceptionUserMsg keeps the text of an unsupported-feature exception, which is shown
        /// whenever the user changes the table type while the flag is set.
        /// </summary>
        private bool _exceptionHit = false;
        private string _exceptionUserMsg = null;

        /// <summary>
        /// Returns the index of the selected type item, or -1 when none is selected, as right after
        /// LoadTablesInfo clears the selection. Elsewhere this index is compared with
        /// (int)TableType values and used to index Items by TableInfo.TableType, so the item order
        /// and the type numbers must match.
        /// </summary>
        protected int SelectedTableType
        {
            get
            {
                foreach (ListViewItem item in lvwTableType.Items)
                {
                    if (item.Selected)
                    {
                        return item.Index;
                    }
                }

                return (-1);
            }
        }

        protected int _tableCount = 0;

        /// <summary>
        /// The base InitializeComponent runs first, then this class's own, which creates
        /// _frmTables. The hookups below need _frmTables to exist. With MultiSelect off,
        /// SelectedTableType sees at most one item. Both radio buttons' Checked events share one
        /// handler.
        /// </summary>
        public frmTablesInfo()
        {
            try
            {
                base.InitializeComponent();

                InitializeComponent();

                lvwTableType.MultiSelect = false;
                 

                _frmTables.rtbMisalignedCells.Text = ResourceManager.GetString("ERROR_TABLE_MISALIGNED");
                

                _frmTables.btnAllTablesPresentation.Click +=new System.Windows.RoutedEventHandler(btnAllTablesPresentation_Click);
                _frmTables.btnReload.Click +=new System.Windows.RoutedEventHandler(btnReload_Click);
                _frmTables.btnSettings.Click +=new System.Windows.RoutedEventHandler(btnSettings_Click);
              
                _frmTables.mltSummary.TextChanged +=new System.Windows.Controls.TextChangedEventHandler(mltSummary_MuliLnaguageTextChanged);    
                _frmTables.rb_Linearize_Horzintally.Checked +=new System.Windows.RoutedEventHandler(rb_Linearize_Horzintally_CheckedChanged);
                _frmTables.rb_LineraizeVertically.Checked += new System.Windows.RoutedEventHandler(rb_Linearize_Horzintally_CheckedChanged);
                _frmTables.mltSummary.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
            }
        }

      
        /// <summary>
        /// Return appends a newline to the end of the text and moves the caret there, whatever the
        /// caret position was. Marking the event handled keeps the key from being processed
        /// further.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
          
             
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tb.Text += System.Environment.NewLine;
                tb.SelectionStart = tb.Text.Length;
                e.Handled = true;
            }
        }
        
         
        /// <summary>
        /// pageNo is not used. The wrapper is appended in the order LoadTablesInfo finds the
        /// shapes, so the list index is the task number.
        /// </summary>
        void LoadTable(int pageNo, PPInterop.Slide slide, PPInterop.Shape shape)
        {
            try
            {
                TableValidationInformation tblInfo = new TableValidationInformation(slide, shape);
                lstTables.Items.Add(tblInfo);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Clearing the type selection first makes SelectedTableType -1 until a table is loaded.
        /// Slides and Shapes are COM collections indexed from 1, hence the loops run from 1 to
        /// Count inclusive.
        /// </summary>
        void LoadTablesInfo()
        {
            try
            {
                lvwTableType.SelectedItems.Clear();
               
                lstTables.Items.Clear();

                int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;

                for (int sNo = 1; sNo <= slideCount; sNo++)
                {
                    PPInterop.Slide slide = null;
                  
                    slide = PowerPointConverter.PPWin.Presentation.Slides[sNo];
                     int shapeCount = slide.Shapes.Count;
                    for (int shNo = 1; shNo <= shapeCount; shNo++)
                    {
                        PPInterop.Shape shape = slide.Shapes[shNo];

                        if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                        {
                            continue;
                        }

                        if (shape.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            // The ShapeInfo is built only to read PDFTag. Tables tagged
                            // "[Artifact]" are left out of the list.
                            PPUtility.ShapeInfo shInfo = new PPUtility.ShapeInfo(slide, shape, shape, null, null , -1);

                            if (shInfo.PDFTag == "[Artifact]")
                            {
                                continue;
                            }

                            if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                                continue;

                            LoadTable(sNo, slide, shape);
                        }
                    }
                }
            }
            finally
            {
                // These run in finally, so the status and busy indicators are reset even when a
                // load error propagates out.
                GarsaNex.PAW.Common.Globals.StatusEvent.Invoke(-1, -1, null);
                GarsaNex.PAW.Common.Globals.BusyEvent.Invoke(false);
            }
        }

        /// <summary>
        /// LoadData sets this flag while it makes the first selection programmatically. Without it,
        /// a SelectedTable left from before the reload would be saved while the type selection is
        /// cleared, and SaveTableSetting would report ERROR_TABLE_TYPE.
        /// </summary>
        private bool internalSelection = false;

        /// <summary>
        /// The outgoing table is saved before SelectedTable changes, so the controls' values go
        /// into the table being left. The new table is then loaded into the controls, and
        /// CurrentTaskNo follows the list index. RestoreFocus runs in finally on every path after
        /// SaveFocus.
        /// </summary>
        public void lstTables_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_exceptionHit)
            {
                return;
            }

            try
            {
                base.SaveFocus();

                 TableValidationInformation tbl2 = lstTables.SelectedItem as TableValidationInformation;
                  
                // Selecting the same object again returns early, so its settings are not saved and
                // reloaded over themselves.
                if(this.SelectedTable != null && tbl2  != null &&
                    ReferenceEquals(SelectedTable, tbl2))
                    return;


                if (SelectedTable != null && !internalSelection)
                {
                    // Save settings before changing selected Table
                    // if selecitng after load, then SelectedTable == null 
                    SaveTableSetting(SelectedTable);
                }

                // When the selection is cleared, the outgoing table has already been saved. The
                // panel and SelectedTable are left unchanged.
                if(lstTables.SelectedItem == null)
                    return;

                _frmTables.panTable.Visibility = System.Windows.Visibility.Visible;
                SelectedTable = lstTables.SelectedItem as TableValidationInformation;
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                {
                    SelectedTable.Select();
                }

                LoadTableSetting(SelectedTable);

                this.CurrentTaskNo = lstTables.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                // Only unsupported-feature exceptions are rethrown, with their message kept. All
                // others are logged and swallowed, with the latch set.
                if (ex is Exceptions.PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }
            finally
            {
                base.RestoreFocus();
            }
        }

        /// <summary>
        /// Selecting the stored type fires ItemSelectionChanged, whose HandleTableTypeChange(true)
        /// may reset the header counts to defaults. The SetValue calls that follow overwrite them
        /// with the stored counts. TableType must be 0 to 3 here. Any other value makes the Items
        /// indexer throw, which ends in the catch and sets the latch.
        /// </summary>
        void LoadTableSetting(TableValidationInformation tbl)
        {
            if (_exceptionHit)
            {
                return;
            }

            try
            {
                lvwTableType.Enabled = true;

                lvwTableType.Items[tbl.TableInfo.TableType].Selected = true;
                lvwTableType.Select();
                _frmTables.HeaderRows.SetValue(tbl.TableInfo.HeaderRows);
                _frmTables.HeaderColumns.SetValue(tbl.TableInfo.HeaderColumns);

               // SelectedTable is already set to this table, so the TextChanged handler this
               // assignment triggers writes the same summary back to the same xTable.
               _frmTables.mltSummary.Text = Microsoft.Office.Core.CustomXMLExt.GetAttribute(tbl.TableInfo.xTable, System.Xml.enMetaTags.eTableSummary, "");
               
                
                
              
               // Both radio buttons read the same attribute with default "H", so a missing
               // attribute means horizontal. A value that is neither "H" nor "V" leaves both
               // unchecked.
               _frmTables.rb_Linearize_Horzintally.IsChecked = (Microsoft.Office.Core.CustomXMLExt.GetAttribute(tbl.TableInfo.xTable, System.Xml.enMetaTags.ppmattexttag, "H") == "H");
               _frmTables.rb_LineraizeVertically.IsChecked = (Microsoft.Office.Core.CustomXMLExt.GetAttribute(tbl.TableInfo.xTable, System.Xml.enMetaTags.ppmattexttag, "H") == "V");

                // Called with false so that only panel visibility is refreshed, and the stored
                // header counts survive.
                HandleTableTypeChange(false);
            }
            catch (Exception ex)
            {
                _exceptionHit = true;
                ErrorLogger.LogException(ex);
                if (ex is Exceptions.PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// The steps run in order: a type must be selected; "other" forces both header counts to 0;
        /// the two header types need at least one header row or column. Only then are the headers,
        /// summary and direction written. A validation message returns false. An exception that is
        /// not unsupported-feature is swallowed and still reaches return true.
        /// </summary>
        bool SaveTableSetting(TableValidationInformation tbl)
        {
            if (_exceptionHit)
            {
                return false;
            }

            try
            {
                if (SelectedTableType == -1)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_TABLE_TYPE"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                tbl.TableInfo.TableType = SelectedTableType;

                if (SelectedTableType == (int)TableType.OtherTable)
                {
                    _frmTables.HeaderRows.Value = _frmTables.HeaderColumns.Value = 0;
                }
                if (SelectedTableType == (int)TableType.ColumnHeaders || SelectedTableType == (int)TableType.ColumnAndRowHeaders)
                {
                    if (_frmTables.HeaderRows.Value == 0 && _frmTables.HeaderColumns.Value == 0)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HEADERS"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                // Once the type of table is identified that is when we would want to update to the headers

                tbl.TableInfo.HeaderRows = _frmTables.HeaderRows.Value;
                tbl.TableInfo.HeaderColumns = _frmTables.HeaderColumns.Value;

                Microsoft.Office.Core.CustomXMLExt.SetAttribute(tbl.TableInfo.xTable, System.Xml.enMetaTags.eTableSummary, _frmTables.mltSummary.Text);

                // ?? binds tighter than ?:, so an unset IsChecked (null) counts as false and
                // writes "V".
                Microsoft.Office.Core.CustomXMLExt.SetAttribute(tbl.TableInfo.xTable, System.Xml.enMetaTags.ppmattexttag, _frmTables.rb_Linearize_Horzintally.IsChecked ?? default(bool) ? "H" : "V");

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                if (ex is Exceptions.PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// imageList3 stores the plain images at 0 to 3 and their "Checked" variants at 4 to 7.
        /// Selecting an item adds 4 and deselecting subtracts 4. For example, Column Headers moves
        /// from 1 to 5 ("atableType1 checked.bmp"). If the panel update fails, the Presentation
        /// item is selected instead.
        /// </summary>
        public void lvwTableType_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_exceptionHit)
            {
                if (_exceptionUserMsg != null)
                {
                    TopMostMessageBoxEx.Show(_exceptionUserMsg
                        , ResourceManager.GetString("APPLICATION_NAME")
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Error);
                }
                return;
            }
            if (e.IsSelected)
            {
                e.Item.ImageIndex += 4;
                if (!HandleTableTypeChange(true))
                {
                    lvwTableType.Items[0].Selected = true;
                    lvwTableType.Select();
                    return;
                }
            }
            else
                e.Item.ImageIndex -= 4;
        }

        /// <summary>
        /// bSetDefault is true for user picks, which reset the header counts (column headers: 1
        /// row, 0 columns; both: 1 and 1). It is false from LoadTableSetting, which keeps the
        /// stored counts. With no type selected (-1), no case matches, the panels stay as they
        /// were, and TableType becomes -1.
        /// </summary>
        bool HandleTableTypeChange(bool bSetDefault)
        {
            if (_exceptionHit)
            {
                return false;
            }
            if (SelectedTable == null)
            {
                return false;
            }
            try
            {
                int type = SelectedTableType;

                _frmTables.mltSummary.IsEnabled  = true;

                switch (type)
                {
                    case (int)TableType.Presentation:
                        // Presentation tables show only their own options, and the summary box is
                        // disabled.
                        _frmTables.mltSummary.IsEnabled = false;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Visible;

                        break;

                    case (int)TableType.ColumnHeaders:
                        if (bSetDefault)
                        {
                            _frmTables.HeaderRows.Value =  1;
                           

                            _frmTables.HeaderColumns.Value = 0;
                        }
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;

                      
                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.misalignedCellsPanel.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Visible;
                        _frmTables.txtBlockColumnHeaders.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.HeaderColumns.Visibility = System.Windows.Visibility.Hidden;
                        break;

                    case (int)TableType.ColumnAndRowHeaders:
                        if (bSetDefault)
                        {
                            _frmTables.HeaderRows.Value = 1;
                            _frmTables.HeaderColumns.Value =  1;
                          
                        }
                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Visible;
                        _frmTables.txtBlockColumnHeaders.Visibility = System.Windows.Visibility.Visible;
                        _frmTables.HeaderColumns.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case (int)TableType.OtherTable:

                        _frmTables.pan_Presentation_Options.Visibility = System.Windows.Visibility.Hidden;


                        _frmTables.lblNoSetting.Visibility = System.Windows.Visibility.Hidden;

                        _frmTables.panSimpleTable.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.rtbMisalignedCells.Visibility = System.Windows.Visibility.Hidden;
                        _frmTables.panComplexTable.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
                // The type is written to the model at once, so choosing a type is kept even if the
                // table is never explicitly saved.
                SelectedTable.TableInfo.TableType = SelectedTableType;
                return true;
                
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                if (ex is Exceptions.PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
                return false;
            }
           
        }

        /// <summary>
        /// Checks that a type is set, that HeaderColumns does not exceed Cols, and that HeaderRows
        /// does not exceed Rows. For example, a 3-column table with 4 header columns fails. On
        /// failure it selects entry t, which fires the selection handler, so the user lands on the
        /// offending table before the message appears.
        /// </summary>
        bool ValidateData(TableValidationInformation tblInfo, int t)
        {
            if (tblInfo.TableInfo.TableType == -1)
            {
                lstTables.SelectedIndex = t;
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_TABLE_TYPE"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (tblInfo.TableInfo.Cols < tblInfo.TableInfo.HeaderColumns)
            {
                lstTables.SelectedIndex = t;
                TopMostMessageBoxEx.Show("Invalid number of columns containing Row Headers.", ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (tblInfo.TableInfo.Rows < tblInfo.TableInfo.HeaderRows)
            {
                lstTables.SelectedIndex = t;
                TopMostMessageBoxEx.Show("Invalid number of rows containing Column Headers.", ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Validates every entry in list order and stops at the first failure. An exception counts
        /// as failure and sets the latch.
        /// </summary>
        bool ValidateData()
        {
            try
            {
                for (int t = 0; t < lstTables.Items.Count; t++)
                {
                    TableValidationInformation tblInfo = lstTables.Items[t] as TableValidationInformation;
                    if (!ValidateData(tblInfo, t))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pressing 'h' opens help for the selected type. A relative HelpFile gets the
        /// VerifiersLocation registry value plus "help/PowerPoint/" as a prefix, while an http or
        /// https address is used as it is. When no type is selected, no case matches, desc stays
        /// empty and helpFile holds only the prefix.
        /// </summary>
        public void lvwTableType_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == 'h' || e.KeyChar == 'H')
                {
                    string helpFile = string.Empty;

                    if (!verifierInfo.HelpFile.StartsWith("http://") && !verifierInfo.HelpFile.StartsWith("https://"))
                    {
                        helpFile = RegistryUtility.GetValue("VerifiersLocation") + @"help/PowerPoint/";
                    }

                    string desc = "";
                    switch (SelectedTableType)
                    {
                        case (int)TableType.Presentation:
                            desc = "Presentation tables...";
                            helpFile += verifierInfo.HelpFile + @"#presentation_table";
                           
                            break;

                        case (int)TableType.ColumnHeaders:
                            desc = "Column Headers Table...";
                            helpFile += verifierInfo.HelpFile + @"#col_header_table";
                            break;

                        case (int)TableType.ColumnAndRowHeaders:
                            desc = "Column and Row Headers Table ...";
                            helpFile += verifierInfo.HelpFile + @"#col_row_header_table";
                            break;

                        case (int)TableType.OtherTable:
                            desc = "Other Tables ...";
                            helpFile += verifierInfo.HelpFile + "#other_table";
                            break;
                    }

                    InformationForm dlg = new InformationForm(desc, helpFile);
                    dlg.ShowDialog();

                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;

            }
        }

        /// <summary>
        /// Each iteration selects a table, which saves the previous one and loads this one. It then
        /// selects Presentation, whose handler sets that table's type. The last table's choice sits
        /// in the controls and the model until the next save.
        /// </summary>
        public void btnAllTablesPresentation_Click(Object sender, EventArgs e)
        {
            if (_exceptionHit)
            {
                return;
            }

             try
            {
                for (int t = 0; t < lstTables.Items.Count; t++)
                {
                    lstTables.SelectedIndex = t;
                    lvwTableType.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
            }
            finally
            {
                _frmTables.btnAllTablesPresentation.Focus();
            }
        }

        /// <summary>
        /// Clearing SelectedTable before LoadData means the table shown before the reload is not
        /// saved back.
        /// </summary>
        public void btnReload_Click(Object sender, EventArgs e)
        {
            _exceptionHit = false;
            try
            {
                this.SelectedTable = null;
                LoadData();

                lstTables.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                if (ex is Exceptions.PAWUnsupportedFeatureException)
                {
                    _exceptionUserMsg = ex.Message;
                    throw;
                }
            }
        }
         

        /// <summary>
        /// The detail panel stays hidden until a selection makes it visible. lstData points the
        /// base class at this list. The first entry is selected with internalSelection set so that
        /// nothing stale is saved.
        /// </summary>
        public override void LoadData()
        {
            _frmTables.panTable.Visibility = System.Windows.Visibility.Hidden;
            lstData = lstTables;

            LoadTablesInfo();

            if (lstTables.Items.Count > 0)
            {
                internalSelection = true;
                lstTables.SelectedItem = lstTables.Items[0];
                internalSelection = false;
            }

            if (lstTables.Items.Count == 0)
            {
                ShowMessage(ResourceManager.GetString("MSG_NO_TABLES_FOUND"));
            }
            else
            {
                HideMessage();
            }

            SelectCurrentTask();
        }
        /// <summary>
        /// Returns true while the user stays in this verifier, either on the same table after an
        /// error or after advancing. It returns false on the latch, on an empty list (after the
        /// checkpoint is cleared), or after the last table passes full validation. eStatus is set
        /// to "no" on failure and removed when advancing.
        /// </summary>
        public override bool NextTask()
        {
            bool bLast = false;

            if (_exceptionHit)
            {
                System.Xml.XMLExtensions.SetXMLAttributeValue(xCheckPoint, System.Xml.enMetaTags.eStatus, "no");
                System.Xml.XMLExtensions.DeleteAttribute(xCheckPoint, System.Xml.enMetaTags.eIsToc);
                return false;
            }

            try
            {
                base.SaveFocus();

                if (lstTables.Items.Count == 0)
                {
                    xCheckPoint.RemoveAll();
                    return false;
                }

                if (lstTables.SelectedIndex < 0)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_SELECT_TABLE"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return true;
                }

                TableValidationInformation tbl = lstTables.SelectedItem as TableValidationInformation;
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                {
                    tbl.Select();
                }

                if (!SaveTableSetting(tbl))
                {
                    return true;
                }

                if (!ValidateData(tbl, lstTables.SelectedIndex))
                {
                    return true;
                }

                // Raising SelectedIndex fires the selection handler, which saves this table again
                // and loads the next.
                if (lstTables.SelectedIndex < lstTables.Items.Count - 1)
                {
                    lstTables.SelectedIndex++;
                }
                else
                {
                    bLast = true;
                    // Only the last table triggers validation of every table, since earlier tables
                    // may have been edited out of order.
                    if (!ValidateData())
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                _exceptionHit = true;
                System.Xml.XMLExtensions.SetXMLAttributeValue(xCheckPoint, System.Xml.enMetaTags.eStatus, "no");
                return false;
            }
            finally
            {
                base.RestoreFocus();
            }
            if (!bLast)
                System.Xml.XMLExtensions.DeleteAttribute(xCheckPoint, System.Xml.enMetaTags.eStatus);

            return !bLast;
        }

        /// <summary>
        /// Going back fires the selection handler, which saves the current table without validating
        /// it.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstTables.SelectedIndex <= 0)
                return false;

            lstTables.SelectedIndex--;
            return true;
        }

        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            if (reloadData)
            {
                LoadData();
            }

            return IsApplicable;
        }

        /// <summary>
        /// The table being shown is saved first, ignoring the result, so validation sees the latest
        /// values. Resetting skips validation.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                if (_exceptionHit)
                {
                    return true;
                }
                TableValidationInformation tblInfo = lstTables.SelectedItem as TableValidationInformation;

                if (tblInfo != null)
                {
                    SaveTableSetting(tblInfo);
                }

                return (Resetting || ValidateData());
            }
        }

        /// <summary>
        /// Unlike CanDeactivate, this does not save the controls first. It validates only the
        /// stored values.
        /// </summary>
        public override bool Deactivate()
        {
            if (_exceptionHit)
            {
                Visible = false;
                return true;
            }

            if (Resetting || ValidateData())
            {
                Visible = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The setter saves to user settings at once, so the mode persists across sessions.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Never yields true and Always yields false. Otherwise the result is true if any visible
        /// shape holds a table. Artifact tables are not excluded here, so the verifier can apply
        /// while LoadData finds no entries and shows MSG_NO_TABLES_FOUND.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                    return false;

                if (BrowseMode == VerifierBrowseMode.Never)
                    return true;

                if (BrowseMode == VerifierBrowseMode.Always)
                    return false;

                
                foreach (PPInterop.Slide slide in PowerPointConverter.PPDoc.Slides)
                {
                    foreach (PPInterop.Shape shape in slide.Shapes)
                    {
                        if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoTrue)
                            continue;

                        if (shape.HasTable == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Registers the single BrowseMode property. Its internal name "BrowseMode" is the key that
        /// GetSettingValue and SetSettingValue use in Properties.Settings.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),"BrowseMode",
                                                                            typeof(VerifierBrowseMode),ResourceManager.GetString("SETTING_CAT_NAV"),ResourceManager.GetString("SETTING_BROWS_MODE_DESC"),!Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Each change is written to settings immediately.
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// The dialog edits the selected table's PPTable object directly. With nothing selected,
        /// the click does nothing.
        /// </summary>
        public void btnSettings_Click(System.Object sender, EventArgs e)
        {
            if (lstTables.SelectedItem != null)
            {
                frmComplexTable dlg = new frmComplexTable();
                dlg.Table = (lstTables.SelectedItem as TableValidationInformation).TableInfo;
                dlg.ShowDialog();
                _frmTables.btnSettings.Focus();
            }
        }

        /// <summary>
        /// Summary edits go straight into SelectedTable's xTable, including the change
        /// LoadTableSetting makes when it fills the box.
        /// </summary>
        private void mltSummary_MuliLnaguageTextChanged(object sender, EventArgs e)
        {
            Microsoft.Office.Core.CustomXMLExt.SetAttribute(SelectedTable.TableInfo.xTable, System.Xml.enMetaTags.eTableSummary, _frmTables.mltSummary.Text);
        }

        /// <summary>
        /// Both radio buttons route here. Checked fires only on the button becoming checked, so the
        /// value written always matches the newly checked direction.
        /// </summary>
        private void rb_Linearize_Horzintally_CheckedChanged(object sender, EventArgs e)
        {
            Microsoft.Office.Core.CustomXMLExt.SetAttribute(SelectedTable.TableInfo.xTable, System.Xml.enMetaTags.ppmattexttag,  _frmTables.rb_Linearize_Horzintally.IsChecked ?? default(bool) ? "H" : "V");
        }
    }
}
