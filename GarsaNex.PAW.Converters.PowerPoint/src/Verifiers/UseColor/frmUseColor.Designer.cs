namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor
{
    partial class frmUseColor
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.lstPages = new System.Windows.Forms.ListBox();
            this.btnShowFilter = new System.Windows.Forms.Button();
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
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lstPages, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnShowFilter, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(545, 482);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Slides with Color:";
            // 
            // lstPages
            // 
            this.lstPages.AccessibleName = "List of Styles Used in Document";
            this.lstPages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstPages.FormattingEnabled = true;
            this.lstPages.Location = new System.Drawing.Point(2, 26);
            this.lstPages.Margin = new System.Windows.Forms.Padding(2, 6, 2, 2);
            this.lstPages.Name = "lstPages";
            this.lstPages.Size = new System.Drawing.Size(541, 414);
            this.lstPages.TabIndex = 2;
            this.lstPages.SelectedIndexChanged += new System.EventHandler(this.lstStyles_SelectedIndexChanged);
            // 
            // btnShowFilter
            // 
            this.btnShowFilter.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnShowFilter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnShowFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowFilter.Location = new System.Drawing.Point(3, 442);
            this.btnShowFilter.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnShowFilter.Name = "btnShowFilter";
            this.btnShowFilter.Size = new System.Drawing.Size(85, 25);
            this.btnShowFilter.TabIndex = 3;
            this.btnShowFilter.Text = "Show Filter";
            this.btnShowFilter.UseVisualStyleBackColor = false;
            this.btnShowFilter.Click += new System.EventHandler(this.btnShowFilter_Click);
            // 
            // frmUseColor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(545, 482);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmUseColor";
            this.Opacity = 0D;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox lstPages;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnShowFilter;
    }
}
