namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping
{
    partial class frmPPStyleMapping
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.trePresentation = new System.Windows.Forms.TreeView();
            this.lstImages = new System.Windows.Forms.ListBox();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfPPStylesMapping = new global::GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.wpfPPStylesMapping();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.92593F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.07407F));
            this.tableLayoutPanel1.Controls.Add(this.trePresentation, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lstImages, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._elementHost, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(810, 638);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // trePresentation
            // 
            this.trePresentation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trePresentation.HideSelection = false;
            this.trePresentation.Location = new System.Drawing.Point(4, 4);
            this.trePresentation.Margin = new System.Windows.Forms.Padding(4);
            this.trePresentation.Name = "trePresentation";
            this.trePresentation.Size = new System.Drawing.Size(283, 1);
            this.trePresentation.TabIndex = 0;
            this.trePresentation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trePresentation_AfterSelect);
            // 
            // lstImages
            // 
            this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstImages.FormattingEnabled = true;
            this.lstImages.ItemHeight = 20;
            this.lstImages.Location = new System.Drawing.Point(295, 4);
            this.lstImages.Margin = new System.Windows.Forms.Padding(4);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(511, 1);
            this.lstImages.TabIndex = 1;
            this.lstImages.SelectedIndexChanged += new System.EventHandler(this.lstImages_SelectedIndexChanged);
            // 
            // _elementHost
            // 
            this._elementHost.AutoSize = true;
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(295, -6608);
            this._elementHost.Margin = new System.Windows.Forms.Padding(4);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(511, 7242);
            this._elementHost.TabIndex = 2;
            this._elementHost.Child = this._wpfPPStylesMapping;
            // 
            // frmPPStyleMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(810, 638);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmPPStyleMapping";
            this.Opacity = 0D;
            this.Text = "frmStyleMappingInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TreeView trePresentation;
        private System.Windows.Forms.ListBox lstImages;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private wpfPPStylesMapping _wpfPPStylesMapping;
    }
}
