using System;
using System.Collections.Generic;
using System.Windows.Forms;


using Utility = GarsaNex.PAW.Common.Utilities;
using ResourceManager = GarsaNex.PAW.Common.ResourceManager;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
    partial class frmTablesInfo
    {
        private System.ComponentModel.IContainer components;

        protected ToolTip toolTip;
        protected Label label1;

        protected ImageList imageList3;
        protected TableLayoutPanel tableLayoutPanel1;
        protected ListBox lstTables;
        protected ImageList imageList2;

        protected ListView lvwTableType;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private frmTables _frmTables;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTablesInfo));
            ListViewItem listViewItem1 = new ListViewItem("Presentation", 0);
            ListViewItem listViewItem2 = new ListViewItem("Column Headers", 1);
            ListViewItem listViewItem3 = new ListViewItem("Column and Row Headers", 2);
            ListViewItem listViewItem4 = new ListViewItem("Others", 3);

            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(this.components);

            this.label1 = new Label();
            this.imageList3 = new ImageList(this.components);
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lstTables = new ListBox();


            this.lvwTableType = new ListView();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._frmTables = new frmTables();
            this.imageList2 = new ImageList(this.components);



            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(746, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select Table Type:";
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
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lstTables, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lvwTableType, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._elementHost, 0, 3);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 39.58086F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 60.41913F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(752, 557);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lstTables
            // 
            this.lstTables.AccessibleName = "List of Tables in Document";
            this.lstTables.Dock = DockStyle.Fill;
            this.lstTables.FormattingEnabled = true;
            this.lstTables.Location = new System.Drawing.Point(3, 3);
            this.lstTables.Name = "lstTables";
            this.lstTables.Size = new System.Drawing.Size(746, 170);
            this.lstTables.TabIndex = 0;
            this.lstTables.SelectedValueChanged += new System.EventHandler(this.lstTables_SelectedValueChanged);
            // 
            // lvwTableType
            // 
            this.lvwTableType.AccessibleName = "Select Table Type";
            this.lvwTableType.Dock = DockStyle.Fill;
            this.lvwTableType.HideSelection = false;

            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 4;
            listViewItem1.Tag = "0";
            listViewItem1.ToolTipText = "Click to indicate this is a presentation table which is used solely to format the layout of document content.";
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 5;
            listViewItem2.Tag = "1";
            listViewItem2.ToolTipText = "Click to indicate the first row(s) in this table contains the headers of the columns in subsequent rows.";
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 6;
            listViewItem3.Tag = "2";
            listViewItem3.ToolTipText = "Click to indicate the first row(s) in this table contains the headers of the columns in subsequent rows and the the first column(s) contains the headers of the rows in subsequent columns. ";
            listViewItem4.Checked = true;
            listViewItem4.StateImageIndex = 7;
            listViewItem4.Tag = "3";
            listViewItem4.ToolTipText = "Click to indicate the structure of this table is complex.";
            this.lvwTableType.Items.AddRange(new ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4});
            this.lvwTableType.LargeImageList = this.imageList3;
            this.lvwTableType.Location = new System.Drawing.Point(3, 192);
            this.lvwTableType.Name = "lvwTableType";
            this.lvwTableType.Size = new System.Drawing.Size(746, 91);
            this.lvwTableType.SmallImageList = this.imageList3;
            this.lvwTableType.TabIndex = 2;
            this.lvwTableType.UseCompatibleStateImageBehavior = false;
            this.lvwTableType.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lvwTableType_ItemSelectionChanged);
            this.lvwTableType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvwTableType_KeyPress);

            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
          
            this._elementHost.Location = new System.Drawing.Point(3, 289);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(746, 265);
            this._elementHost.TabIndex = 3;


            


            this._elementHost.Child = this._frmTables;

            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;


            this.imageList2.Images.SetKeyName(0, "TableI.bmp");
            this.imageList2.Images.SetKeyName(1, "Row.bmp");
            this.imageList2.Images.SetKeyName(2, "Cell.bmp");
            // 
            // frmTablesInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(752, 557);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTablesInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
