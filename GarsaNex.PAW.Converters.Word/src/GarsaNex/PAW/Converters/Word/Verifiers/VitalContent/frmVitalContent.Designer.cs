namespace GarsaNex.PAW.Converters.Word.Verifiers.VitalContent
{
    partial class frmVitalContent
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
            this.label1 = new System.Windows.Forms.Label();
            this.VitalContentListBox = new System.Windows.Forms.ListBox();
            this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.chbIsVitalContent = new System.Windows.Forms.CheckBox();
            this.txtVitalContent = new System.Windows.Forms.TextBox();
            this.errorPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(534, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "VitalContent in the document:";
            // 
            // VitalContentListBox
            // 
            this.VitalContentListBox.AccessibleName = "VitalContent in Document";
            this.VitalContentListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VitalContentListBox.FormattingEnabled = true;
            this.VitalContentListBox.Location = new System.Drawing.Point(3, 23);
            this.VitalContentListBox.MinimumSize = new System.Drawing.Size(20, 20);
            this.VitalContentListBox.Name = "VitalContentListBox";
            this.VitalContentListBox.Size = new System.Drawing.Size(534, 338);
            this.VitalContentListBox.TabIndex = 2;
            this.VitalContentListBox.SelectedIndexChanged += new System.EventHandler(this.VitalContentListBox_SelectedIndexChanged);
            // 
            // errorPanel
            // 
            this.errorPanel.AutoScroll = true;
            this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.errorPanel.BackColor = System.Drawing.SystemColors.Window;
            this.errorPanel.ColumnCount = 1;
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.errorPanel.Controls.Add(this.VitalContentListBox, 0, 1);
            this.errorPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.errorPanel.Controls.Add(this.label1, 0, 0);
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.RowCount = 3;
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.errorPanel.Size = new System.Drawing.Size(540, 425);
            this.errorPanel.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.chbIsVitalContent);
            this.flowLayoutPanel1.Controls.Add(this.txtVitalContent);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 367);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(534, 55);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // chbIsVitalContent
            // 
            this.chbIsVitalContent.AutoSize = true;
            this.chbIsVitalContent.Location = new System.Drawing.Point(3, 3);
            this.chbIsVitalContent.Name = "chbIsVitalContent";
            this.chbIsVitalContent.Size = new System.Drawing.Size(88, 17);
            this.chbIsVitalContent.TabIndex = 0;
            this.chbIsVitalContent.Text = "Vital content:";
            this.chbIsVitalContent.UseVisualStyleBackColor = true;
            this.chbIsVitalContent.CheckedChanged += new System.EventHandler(this.chbIsVitalContent_CheckedChanged);
            // 
            // txtVitalContent
            // 
            this.txtVitalContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVitalContent.Location = new System.Drawing.Point(97, 3);
            this.txtVitalContent.Multiline = true;
            this.txtVitalContent.Name = "txtVitalContent";
            this.txtVitalContent.ReadOnly = true;
            this.txtVitalContent.Size = new System.Drawing.Size(428, 41);
            this.txtVitalContent.TabIndex = 1;
            // 
            // frmVitalContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.errorPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmVitalContent";
            this.Opacity = 0D;
            this.Text = "frmAltTextInfo";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox VitalContentListBox;
        private System.Windows.Forms.TableLayoutPanel errorPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox chbIsVitalContent;
        private System.Windows.Forms.TextBox txtVitalContent;
    }
}
