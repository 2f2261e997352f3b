namespace GarsaNex.PAW.Converters.Word.Verifiers.OCRImage
{
  partial class frmOCRImage
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ListBox ImagesListBox;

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
      this.label1 = new System.Windows.Forms.Label();
      this.ImagesListBox = new System.Windows.Forms.ListBox();
      this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
      this.label2 = new System.Windows.Forms.Label();
      this.txtAltText = new System.Windows.Forms.TextBox();
      this.errorPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.label1.Location = new System.Drawing.Point(4, 0);
      this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(667, 37);
      this.label1.TabIndex = 1;
      this.label1.Text = "Images in the document:";
      // 
      // ImagesListBox
      // 
      this.ImagesListBox.AccessibleName = "List of Images in Document";
      this.ImagesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ImagesListBox.FormattingEnabled = true;
      this.ImagesListBox.ItemHeight = 16;
      this.ImagesListBox.Location = new System.Drawing.Point(4, 41);
      this.ImagesListBox.Margin = new System.Windows.Forms.Padding(4);
      this.ImagesListBox.Name = "ImagesListBox";
      this.ImagesListBox.Size = new System.Drawing.Size(667, 342);
      this.ImagesListBox.TabIndex = 2;
      this.ImagesListBox.SelectedIndexChanged += new System.EventHandler(this.ImagesListBox_SelectedIndexChanged);
      // 
      // errorPanel
      // 
      this.errorPanel.AutoScroll = true;
      this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.errorPanel.BackColor = System.Drawing.SystemColors.Window;
      this.errorPanel.ColumnCount = 1;
      this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.errorPanel.Controls.Add(this.ImagesListBox, 0, 1);
      this.errorPanel.Controls.Add(this.label1, 0, 0);
      this.errorPanel.Controls.Add(this.label2, 0, 2);
      this.errorPanel.Controls.Add(this.txtAltText, 0, 3);
      this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.errorPanel.Location = new System.Drawing.Point(0, 0);
      this.errorPanel.Margin = new System.Windows.Forms.Padding(4);
      this.errorPanel.Name = "errorPanel";
      this.errorPanel.RowCount = 4;
      this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
      this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66F));
      this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
      this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
      this.errorPanel.Size = new System.Drawing.Size(675, 531);
      this.errorPanel.TabIndex = 0;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.label2.Location = new System.Drawing.Point(4, 387);
      this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(667, 37);
      this.label2.TabIndex = 3;
      this.label2.Text = "Text:";
      // 
      // txtAltText
      // 
      this.txtAltText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.txtAltText.Location = new System.Drawing.Point(5, 429);
      this.txtAltText.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
      this.txtAltText.Multiline = true;
      this.txtAltText.Name = "txtAltText";
      this.txtAltText.ReadOnly = true;
      this.txtAltText.Size = new System.Drawing.Size(665, 102);
      this.txtAltText.TabIndex = 4;
      // 
      // frmOCRImage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.ClientSize = new System.Drawing.Size(675, 531);
      this.Controls.Add(this.errorPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Margin = new System.Windows.Forms.Padding(4);
      this.Name = "frmOCRImage";
      this.Opacity = 0;
      this.Text = "frmOCRImage";
      this.errorPanel.ResumeLayout(false);
      this.errorPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel errorPanel;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtAltText;

  }
}
