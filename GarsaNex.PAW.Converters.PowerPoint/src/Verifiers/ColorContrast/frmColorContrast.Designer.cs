using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.ColorContrast
{
    partial class frmColorContrast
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

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox lstStyles;
        private TableLayoutPanel errorPanel;
        private PictureBox pboxWarning;
        private Label label1;
        private Label lblMessage;
    }
}
