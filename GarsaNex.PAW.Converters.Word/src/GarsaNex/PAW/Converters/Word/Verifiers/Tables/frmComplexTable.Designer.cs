using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Tables
{
    public partial class frmComplexTable : VerifierBase
    {

        #region Controls Declarations
        protected DataGridViewEx grdCellProperties;
        protected DataGridViewEx grdHeaders;
        protected DataGridViewEx grdData;
        protected TextBox label2;
        protected TableLayoutPanel tcMain;
        protected FlowLayoutPanel flowLayoutPanel1;
        protected Button btnCancel;
        protected Button btnOK;
        protected TabControl tabControl1;
        protected TabPage tabPage1;
        protected TableLayoutPanel tableLayoutPanel2;
        protected PropertyGrid propertyGrid1;
        protected Panel panGrdProp;
        protected TabPage tabPage2;
        protected TableLayoutPanel tableLayoutPanel1;
        protected TableLayoutPanel tcCont;
        protected TextBox label1;
        protected Panel panel1;
        protected Panel panel2;
        protected TableLayoutPanel tableLayoutPanel3;
        protected FlowLayoutPanel flowLayoutPanel2;
        private System.ComponentModel.IContainer components;
        protected RadioButton rbViewHeaders;
        protected RadioButton rbAssignHeaders;
        protected Button btnAssignHeaders;
        protected Button btnReset;
        protected Label lblInfo;
        protected ContextMenuStrip cmCellProp;
        protected ContextMenuStrip cmAssignHeaders;
        protected ToolStripMenuItem assignHeadersToolStripMenuItem;
        #endregion

        #region Methods

        private void InitializeComponent()
        {
        this.components = new System.ComponentModel.Container();
            this.label2 = new System.Windows.Forms.TextBox();
            this.tcMain = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panGrdProp = new System.Windows.Forms.Panel();
            this.grdCellProperties = new GarsaNex.PAW.Common.DataGridViewEx();
            this.cmCellProp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setAsHeaderCellsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnScopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowScopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowAndColumnScopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsCaptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excludeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tcCont = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grdHeaders = new GarsaNex.PAW.Common.DataGridViewEx();
            this.panel2 = new System.Windows.Forms.Panel();
            this.grdData = new GarsaNex.PAW.Common.DataGridViewEx();
            this.label1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.rbViewHeaders = new System.Windows.Forms.RadioButton();
            this.rbAssignHeaders = new System.Windows.Forms.RadioButton();
            this.btnAssignHeaders = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.cmAssignHeaders = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.assignHeadersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tcMain.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panGrdProp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCellProperties)).BeginInit();
            this.cmCellProp.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tcCont.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdHeaders)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdData)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.cmAssignHeaders.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(364, 5);
            this.label2.Name = "label2";
            this.label2.ReadOnly = true;
            this.label2.Size = new System.Drawing.Size(351, 22);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data Cells";
            // 
            // tcMain
            // 
            this.tcMain.BackColor = System.Drawing.SystemColors.Control;
            this.tcMain.ColumnCount = 1;
            this.tcMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tcMain.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tcMain.Controls.Add(this.tabControl1, 0, 0);
            this.tcMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Margin = new System.Windows.Forms.Padding(0);
            this.tcMain.Name = "tcMain";
            this.tcMain.RowCount = 2;
            this.tcMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 73.96022F));
            this.tcMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tcMain.Size = new System.Drawing.Size(734, 462);
            this.tcMain.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 434);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(734, 28);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(636, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(535, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(734, 434);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tableLayoutPanel2);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(726, 405);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Cell Properties";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.propertyGrid1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panGrdProp, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 111F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(720, 399);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.propertyGrid1.CommandsBackColor = System.Drawing.SystemColors.AppWorkspace;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.HelpBackColor = System.Drawing.SystemColors.Info;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(3, 291);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(714, 105);
            this.propertyGrid1.TabIndex = 1;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // panGrdProp
            // 
            this.panGrdProp.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.panGrdProp.Controls.Add(this.grdCellProperties);
            this.panGrdProp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrdProp.Location = new System.Drawing.Point(0, 0);
            this.panGrdProp.Margin = new System.Windows.Forms.Padding(0);
            this.panGrdProp.Name = "panGrdProp";
            this.panGrdProp.Padding = new System.Windows.Forms.Padding(10);
            this.panGrdProp.Size = new System.Drawing.Size(720, 288);
            this.panGrdProp.TabIndex = 0;
            // 
            // grdCellProperties
            // 
            this.grdCellProperties.AllowUserToAddRows = false;
            this.grdCellProperties.AllowUserToDeleteRows = false;
            this.grdCellProperties.AllowUserToResizeColumns = false;
            this.grdCellProperties.AllowUserToResizeRows = false;
            this.grdCellProperties.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grdCellProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCellProperties.ColumnHeadersVisible = false;
            this.grdCellProperties.ContextMenuStrip = this.cmCellProp;
            this.grdCellProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCellProperties.Location = new System.Drawing.Point(10, 10);
            this.grdCellProperties.Name = "grdCellProperties";
            this.grdCellProperties.ReadOnly = true;
            this.grdCellProperties.RowHeadersVisible = false;
            this.grdCellProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdCellProperties.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.Default;
            this.grdCellProperties.ShowCellErrors = false;
            this.grdCellProperties.ShowCellToolTips = false;
            this.grdCellProperties.ShowEditingIcon = false;
            this.grdCellProperties.ShowRowErrors = false;
            this.grdCellProperties.Size = new System.Drawing.Size(700, 268);
            this.grdCellProperties.StandardTab = true;
            this.grdCellProperties.TabIndex = 0;
            this.grdCellProperties.SelectionChanged += new System.EventHandler(this.grdCellProperties_SelectionChanged);
            // 
            // cmCellProp
            // 
            this.cmCellProp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setAsHeaderCellsToolStripMenuItem,
            this.setAsDataToolStripMenuItem,
            this.setAsCaptionToolStripMenuItem,
            this.excludeToolStripMenuItem});
            this.cmCellProp.Name = "cmCellProp";
            this.cmCellProp.Size = new System.Drawing.Size(207, 100);
            // 
            // setAsHeaderCellsToolStripMenuItem
            // 
            this.setAsHeaderCellsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.columnScopeToolStripMenuItem,
            this.rowScopeToolStripMenuItem,
            this.rowAndColumnScopToolStripMenuItem});
            this.setAsHeaderCellsToolStripMenuItem.Name = "setAsHeaderCellsToolStripMenuItem";
            this.setAsHeaderCellsToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
            this.setAsHeaderCellsToolStripMenuItem.Text = "Set as Header";
            // 
            // columnScopeToolStripMenuItem
            // 
            this.columnScopeToolStripMenuItem.Name = "columnScopeToolStripMenuItem";
            this.columnScopeToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
            this.columnScopeToolStripMenuItem.Text = "Column";
            this.columnScopeToolStripMenuItem.Click += new System.EventHandler(this.columnScopeToolStripMenuItem_Click);
            // 
            // rowScopeToolStripMenuItem
            // 
            this.rowScopeToolStripMenuItem.Name = "rowScopeToolStripMenuItem";
            this.rowScopeToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
            this.rowScopeToolStripMenuItem.Text = "Row";
            this.rowScopeToolStripMenuItem.Click += new System.EventHandler(this.rowScopeToolStripMenuItem_Click);
            // 
            // rowAndColumnScopToolStripMenuItem
            // 
            this.rowAndColumnScopToolStripMenuItem.Name = "rowAndColumnScopToolStripMenuItem";
            this.rowAndColumnScopToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
            this.rowAndColumnScopToolStripMenuItem.Text = "Row and Column";
            this.rowAndColumnScopToolStripMenuItem.Click += new System.EventHandler(this.rowAndColumnScopToolStripMenuItem_Click);
            // 
            // setAsDataToolStripMenuItem
            // 
            this.setAsDataToolStripMenuItem.Name = "setAsDataToolStripMenuItem";
            this.setAsDataToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
            this.setAsDataToolStripMenuItem.Text = "Set as Data";
            this.setAsDataToolStripMenuItem.Click += new System.EventHandler(this.setAsDataToolStripMenuItem_Click);
            // 
            // setAsCaptionToolStripMenuItem
            // 
            this.setAsCaptionToolStripMenuItem.Name = "setAsCaptionToolStripMenuItem";
            this.setAsCaptionToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
            this.setAsCaptionToolStripMenuItem.Text = "Set as Caption";
            this.setAsCaptionToolStripMenuItem.Click += new System.EventHandler(this.setAsCaptionToolStripMenuItem_Click);
            // 
            // excludeToolStripMenuItem
            // 
            this.excludeToolStripMenuItem.Name = "excludeToolStripMenuItem";
            this.excludeToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
            this.excludeToolStripMenuItem.Text = "Exclude from Table";
            this.excludeToolStripMenuItem.Click += new System.EventHandler(this.excludeToolStripMenuItem_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tableLayoutPanel1);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(726, 405);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Linked Headers";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tcCont, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85.03401F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.96599F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(720, 399);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tcCont
            // 
            this.tcCont.AutoScroll = true;
            this.tcCont.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
            this.tcCont.ColumnCount = 2;
            this.tcCont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tcCont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tcCont.Controls.Add(this.panel1, 0, 1);
            this.tcCont.Controls.Add(this.panel2, 1, 1);
            this.tcCont.Controls.Add(this.label1, 0, 0);
            this.tcCont.Controls.Add(this.label2, 1, 0);
            this.tcCont.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcCont.Location = new System.Drawing.Point(0, 0);
            this.tcCont.Margin = new System.Windows.Forms.Padding(0);
            this.tcCont.Name = "tcCont";
            this.tcCont.RowCount = 2;
            this.tcCont.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.tcCont.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tcCont.Size = new System.Drawing.Size(720, 339);
            this.tcCont.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.panel1.Controls.Add(this.grdHeaders);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(2, 21);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10);
            this.panel1.Size = new System.Drawing.Size(357, 316);
            this.panel1.TabIndex = 1;
            // 
            // grdHeaders
            // 
            this.grdHeaders.AllowUserToAddRows = false;
            this.grdHeaders.AllowUserToDeleteRows = false;
            this.grdHeaders.AllowUserToResizeColumns = false;
            this.grdHeaders.AllowUserToResizeRows = false;
            this.grdHeaders.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grdHeaders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdHeaders.ColumnHeadersVisible = false;
            this.grdHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdHeaders.Location = new System.Drawing.Point(10, 10);
            this.grdHeaders.Name = "grdHeaders";
            this.grdHeaders.ReadOnly = true;
            this.grdHeaders.RowHeadersVisible = false;
            this.grdHeaders.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdHeaders.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.Default;
            this.grdHeaders.ShowCellErrors = false;
            this.grdHeaders.ShowCellToolTips = false;
            this.grdHeaders.ShowEditingIcon = false;
            this.grdHeaders.ShowRowErrors = false;
            this.grdHeaders.Size = new System.Drawing.Size(337, 296);
            this.grdHeaders.StandardTab = true;
            this.grdHeaders.TabIndex = 0;
            this.grdHeaders.SelectionChanged += new System.EventHandler(this.grdHeaders_SelectionChanged);
            this.grdHeaders.MouseLeave += new System.EventHandler(this.grdHeaders_MouseLeave);
            this.grdHeaders.MouseHover += new System.EventHandler(this.grdHeaders_MouseHover);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.panel2.Controls.Add(this.grdData);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(361, 21);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(10);
            this.panel2.Size = new System.Drawing.Size(357, 316);
            this.panel2.TabIndex = 3;
            // 
            // grdData
            // 
            this.grdData.AllowUserToAddRows = false;
            this.grdData.AllowUserToDeleteRows = false;
            this.grdData.AllowUserToResizeColumns = false;
            this.grdData.AllowUserToResizeRows = false;
            this.grdData.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grdData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdData.ColumnHeadersVisible = false;
            this.grdData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdData.Location = new System.Drawing.Point(10, 10);
            this.grdData.Name = "grdData";
            this.grdData.ReadOnly = true;
            this.grdData.RowHeadersVisible = false;
            this.grdData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdData.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.Default;
            this.grdData.ShowCellErrors = false;
            this.grdData.ShowCellToolTips = false;
            this.grdData.ShowEditingIcon = false;
            this.grdData.ShowRowErrors = false;
            this.grdData.Size = new System.Drawing.Size(337, 296);
            this.grdData.StandardTab = true;
            this.grdData.TabIndex = 0;
            this.grdData.SelectionChanged += new System.EventHandler(this.grdData_SelectionChanged);
            this.grdData.MouseLeave += new System.EventHandler(this.grdData_MouseLeave);
            this.grdData.MouseHover += new System.EventHandler(this.grdData_MouseHover);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(5, 5);
            this.label1.Name = "label1";
            this.label1.ReadOnly = true;
            this.label1.Size = new System.Drawing.Size(351, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "Header Cells";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblInfo, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 339);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.35714F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.64286F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(720, 60);
            this.tableLayoutPanel3.TabIndex = 3;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.rbViewHeaders);
            this.flowLayoutPanel2.Controls.Add(this.rbAssignHeaders);
            this.flowLayoutPanel2.Controls.Add(this.btnAssignHeaders);
            this.flowLayoutPanel2.Controls.Add(this.btnReset);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(720, 33);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // rbViewHeaders
            // 
            this.rbViewHeaders.AutoSize = true;
            this.rbViewHeaders.Checked = true;
            this.rbViewHeaders.Location = new System.Drawing.Point(5, 5);
            this.rbViewHeaders.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.rbViewHeaders.Name = "rbViewHeaders";
            this.rbViewHeaders.Size = new System.Drawing.Size(116, 21);
            this.rbViewHeaders.TabIndex = 0;
            this.rbViewHeaders.TabStop = true;
            this.rbViewHeaders.Text = "View Headers";
            this.rbViewHeaders.UseVisualStyleBackColor = true;
            this.rbViewHeaders.CheckedChanged += new System.EventHandler(this.rbViewHeaders_CheckedChanged);
            // 
            // rbAssignHeaders
            // 
            this.rbAssignHeaders.AutoSize = true;
            this.rbAssignHeaders.Location = new System.Drawing.Point(127, 5);
            this.rbAssignHeaders.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.rbAssignHeaders.Name = "rbAssignHeaders";
            this.rbAssignHeaders.Size = new System.Drawing.Size(129, 21);
            this.rbAssignHeaders.TabIndex = 1;
            this.rbAssignHeaders.Text = "Assign Headers";
            this.rbAssignHeaders.UseVisualStyleBackColor = true;
            this.rbAssignHeaders.CheckedChanged += new System.EventHandler(this.rbAssignHeaders_CheckedChanged);
            // 
            // btnAssignHeaders
            // 
            this.btnAssignHeaders.AutoSize = true;
            this.btnAssignHeaders.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAssignHeaders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAssignHeaders.Location = new System.Drawing.Point(262, 3);
            this.btnAssignHeaders.Name = "btnAssignHeaders";
            this.btnAssignHeaders.Size = new System.Drawing.Size(120, 29);
            this.btnAssignHeaders.TabIndex = 2;
            this.btnAssignHeaders.Text = "Assign Headers";
            this.btnAssignHeaders.UseVisualStyleBackColor = true;
            this.btnAssignHeaders.Click += new System.EventHandler(this.btnAssignHeaders_Click);
            // 
            // btnReset
            // 
            this.btnReset.AutoSize = true;
            this.btnReset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReset.Location = new System.Drawing.Point(388, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(57, 29);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.BackColor = System.Drawing.SystemColors.Info;
            this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInfo.Location = new System.Drawing.Point(3, 36);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(714, 24);
            this.lblInfo.TabIndex = 1;
            // 
            // cmAssignHeaders
            // 
            this.cmAssignHeaders.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.assignHeadersToolStripMenuItem});
            this.cmAssignHeaders.Name = "cmAssignHeaders";
            this.cmAssignHeaders.Size = new System.Drawing.Size(181, 28);
            // 
            // assignHeadersToolStripMenuItem
            // 
            this.assignHeadersToolStripMenuItem.Name = "assignHeadersToolStripMenuItem";
            this.assignHeadersToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
            this.assignHeadersToolStripMenuItem.Text = "Assign Headers";
            this.assignHeadersToolStripMenuItem.Click += new System.EventHandler(this.btnAssignHeaders_Click);
            // 
            // frmComplexTable
            // 
            this.ClientSize = new System.Drawing.Size(734, 462);
            this.Controls.Add(this.tcMain);
            this.Name = "frmComplexTable";
            this.Shown += new System.EventHandler(this.frmComplexTable_Shown);
            this.tcMain.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panGrdProp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCellProperties)).EndInit();
            this.cmCellProp.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tcCont.ResumeLayout(false);
            this.tcCont.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdHeaders)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdData)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.cmAssignHeaders.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
