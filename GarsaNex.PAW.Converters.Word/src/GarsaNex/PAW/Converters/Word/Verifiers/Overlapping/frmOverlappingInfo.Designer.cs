using System.Windows.Forms;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Overlapping
{
    partial class frmOverlappingInfo : GarsaNex.PAW.Common.VerifierBase
    {
        private System.ComponentModel.IContainer components = null;
        protected ListBox lstOverlappingObjects;
        protected TableLayoutPanel tableLayoutPanel1;
        private RichTextBox rtbMessage;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lstOverlappingObjects = new System.Windows.Forms.ListBox();
            this.rtbMessage = new System.Windows.Forms.RichTextBox();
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
            this.tableLayoutPanel1.Controls.Add(this.lstOverlappingObjects, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rtbMessage, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(500, 552);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lstOverlappingObjects
            // 
            this.lstOverlappingObjects.AccessibleName = "List of Overlapping Objects in Document";
            this.lstOverlappingObjects.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstOverlappingObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstOverlappingObjects.FormattingEnabled = true;
            this.lstOverlappingObjects.Location = new System.Drawing.Point(3, 3);
            this.lstOverlappingObjects.Name = "lstOverlappingObjects";
            this.lstOverlappingObjects.Size = new System.Drawing.Size(494, 431);
            this.lstOverlappingObjects.TabIndex = 0;
            this.lstOverlappingObjects.SelectedIndexChanged += new System.EventHandler(this.lstOverlappingObjects_SelectedIndexChanged);
            // 
            // rtbMessage
            // 
            this.rtbMessage.Location = new System.Drawing.Point(3, 440);
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.Size = new System.Drawing.Size(494, 100);
            this.rtbMessage.TabIndex = 2;
            this.rtbMessage.Text = "";
            // 
            // frmOverlappingInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(500, 552);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmOverlappingInfo";
            this.Opacity = 0D;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
