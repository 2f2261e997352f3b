namespace GarsaNex.PAW.Converters.Word.Verifiers.NavigationLinks
{
  partial class frmNavigationLinksInfo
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
            this.lsthyperlinks = new System.Windows.Forms.ListBox();
            this.rtbMessage = new System.Windows.Forms.TextBox();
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
            this.tableLayoutPanel1.Controls.Add(this.lsthyperlinks, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rtbMessage, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 425);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lsthyperlinks
            // 
            this.lsthyperlinks.AccessibleName = "List of Hyperlinks in Document";
            this.lsthyperlinks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lsthyperlinks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsthyperlinks.FormattingEnabled = true;
            this.lsthyperlinks.Location = new System.Drawing.Point(3, 5);
            this.lsthyperlinks.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lsthyperlinks.MinimumSize = new System.Drawing.Size(50, 50);
            this.lsthyperlinks.Name = "lsthyperlinks";
            this.lsthyperlinks.Size = new System.Drawing.Size(534, 332);
            this.lsthyperlinks.TabIndex = 0;
            this.lsthyperlinks.SelectedValueChanged += new System.EventHandler(this.lsthyperlinks_SelectedValueChanged);
            // 
            // rtbMessage
            // 
            this.rtbMessage.Location = new System.Drawing.Point(3, 343);
            this.rtbMessage.Multiline = true;
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.Size = new System.Drawing.Size(534, 73);
            this.rtbMessage.TabIndex = 2;
            this.rtbMessage.Text = "This document contains multiple hyperlinks pointing to the same location.\nPlease " +
    "make sure that a method has been provided in this document to skip repetitive li" +
    "nks if any.";
            // 
            // frmNavigationLinksInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmNavigationLinksInfo";
            this.Opacity = 0;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

    }

    #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox lsthyperlinks;
    private System.Windows.Forms.TextBox rtbMessage;
  }
}
