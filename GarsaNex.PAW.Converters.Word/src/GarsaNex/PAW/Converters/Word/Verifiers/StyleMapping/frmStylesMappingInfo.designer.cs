namespace GarsaNex.PAW.Converters.Word.Verifiers.StyleMapping {
    partial class frmStylesMappingInfo {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            this.lstStylesMapping = new System.Windows.Forms.ListBox();
            this.lstStyleUsage = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfStylesMappingInfo = new GarsaNex.PAW.Converters.Word.Verifiers.StyleMapping.wpfStylesMappingInfo();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lstStylesMapping, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lstStyleUsage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._elementHost, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 425);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lstStylesMapping
            // 
            this.lstStylesMapping.AccessibleName = "List of Styles in Document";
            this.lstStylesMapping.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstStylesMapping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstStylesMapping.FormattingEnabled = true;
            this.lstStylesMapping.Location = new System.Drawing.Point(3, 5);
            this.lstStylesMapping.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lstStylesMapping.MinimumSize = new System.Drawing.Size(20, 20);
            this.lstStylesMapping.Name = "lstStylesMapping";
            this.lstStylesMapping.Size = new System.Drawing.Size(534, 155);
            this.lstStylesMapping.TabIndex = 0;
            this.lstStylesMapping.SelectedIndexChanged += new System.EventHandler(this.LstStylesMapping_SelectedIndexChanged);
            // 
            // lstStyleUsage
            // 
            this.lstStyleUsage.AccessibleName = "Style Usage in Document";
            this.lstStyleUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstStyleUsage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstStyleUsage.FormattingEnabled = true;
            this.lstStyleUsage.Location = new System.Drawing.Point(3, 184);
            this.lstStyleUsage.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lstStyleUsage.MinimumSize = new System.Drawing.Size(20, 20);
            this.lstStyleUsage.Name = "lstStyleUsage";
            this.lstStyleUsage.Size = new System.Drawing.Size(534, 155);
            this.lstStyleUsage.TabIndex = 2;
            this.lstStyleUsage.SelectedIndexChanged += new System.EventHandler(this.LstStyleUsage_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 166);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(534, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Style Usage in Document";
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 345);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(534, 77);
            this._elementHost.TabIndex = 3;
            this._elementHost.Child = this._wpfStylesMappingInfo;
            // 
            // frmStylesMappingInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmStylesMappingInfo";
            this.Opacity = 0D;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox lstStyleUsage;
        private System.Windows.Forms.ListBox lstStylesMapping;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private wpfStylesMappingInfo _wpfStylesMappingInfo;
    }
}
