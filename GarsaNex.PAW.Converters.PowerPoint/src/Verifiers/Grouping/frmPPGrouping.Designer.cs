namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Grouping
{
  partial class frmPPGrouping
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
      this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
      this.label2 = new System.Windows.Forms.Label();
      this.lstImages = new System.Windows.Forms.ListBox();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnGroup = new System.Windows.Forms.Button();
      this.btnSelectAllButTitle = new System.Windows.Forms.Button();
      this.btnUnGroup = new System.Windows.Forms.Button();
      this.btnDeselect = new System.Windows.Forms.Button();
      this.btnSelectIntersecting = new System.Windows.Forms.Button();
      this.btnSendToBack = new System.Windows.Forms.Button();
      this.btnBringToFront = new System.Windows.Forms.Button();
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.92593F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.07407F));
      this.tableLayoutPanel1.Controls.Add(this.trePresentation, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 1, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 425);
      this.tableLayoutPanel1.TabIndex = 2;
      // 
      // trePresentation
      // 
      this.trePresentation.AccessibleName = "List of slides";
      this.trePresentation.Dock = System.Windows.Forms.DockStyle.Fill;
      this.trePresentation.HideSelection = false;
      this.trePresentation.Location = new System.Drawing.Point(3, 3);
      this.trePresentation.Name = "trePresentation";
      this.trePresentation.Size = new System.Drawing.Size(188, 419);
      this.trePresentation.TabIndex = 3;
      this.trePresentation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trePresentation_AfterSelect);
      // 
      // tableLayoutPanel4
      // 
      this.tableLayoutPanel4.ColumnCount = 1;
      this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel4.Controls.Add(this.label2, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this.lstImages, 0, 1);
      this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel2, 0, 2);
      this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel4.Location = new System.Drawing.Point(194, 0);
      this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      this.tableLayoutPanel4.RowCount = 3;
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.55556F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.44444F));
      this.tableLayoutPanel4.Size = new System.Drawing.Size(346, 425);
      this.tableLayoutPanel4.TabIndex = 14;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.label2.Location = new System.Drawing.Point(3, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(340, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "Objects:";
      // 
      // lstImages
      // 
      this.lstImages.AccessibleName = "List of objects in slide";
      this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lstImages.FormattingEnabled = true;
      this.lstImages.Location = new System.Drawing.Point(3, 16);
      this.lstImages.MinimumSize = new System.Drawing.Size(20, 20);
      this.lstImages.Name = "lstImages";
      this.lstImages.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
      this.lstImages.Size = new System.Drawing.Size(340, 222);
      this.lstImages.TabIndex = 3;
      this.lstImages.SelectedIndexChanged += new System.EventHandler(this.lstImages_SelectedIndexChanged);
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.AutoScroll = true;
      this.flowLayoutPanel2.AutoSize = true;
      this.flowLayoutPanel2.Controls.Add(this.btnGroup);
      this.flowLayoutPanel2.Controls.Add(this.btnSelectAllButTitle);
      this.flowLayoutPanel2.Controls.Add(this.btnUnGroup);
      this.flowLayoutPanel2.Controls.Add(this.btnDeselect);
      this.flowLayoutPanel2.Controls.Add(this.btnSelectIntersecting);
      this.flowLayoutPanel2.Controls.Add(this.btnSendToBack);
      this.flowLayoutPanel2.Controls.Add(this.btnBringToFront);
      this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 241);
      this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(346, 184);
      this.flowLayoutPanel2.TabIndex = 9;
      // 
      // btnGroup
      // 
      this.btnGroup.Enabled = false;
      this.btnGroup.Location = new System.Drawing.Point(3, 3);
      this.btnGroup.Name = "btnGroup";
      this.btnGroup.Size = new System.Drawing.Size(71, 35);
      this.btnGroup.TabIndex = 4;
      this.btnGroup.Text = "Group";
      this.btnGroup.UseVisualStyleBackColor = true;
      this.btnGroup.Click += new System.EventHandler(this.btnGroup_Click);
      // 
      // btnSelectAllButTitle
      // 
      this.btnSelectAllButTitle.Location = new System.Drawing.Point(80, 3);
      this.btnSelectAllButTitle.Name = "btnSelectAllButTitle";
      this.btnSelectAllButTitle.Size = new System.Drawing.Size(71, 35);
      this.btnSelectAllButTitle.TabIndex = 5;
      this.btnSelectAllButTitle.Text = "Select All";
      this.btnSelectAllButTitle.UseVisualStyleBackColor = true;
      this.btnSelectAllButTitle.Click += new System.EventHandler(this.btnSelectAllButTitle_Click);
      // 
      // btnUnGroup
      // 
      this.btnUnGroup.Enabled = false;
      this.btnUnGroup.Location = new System.Drawing.Point(157, 3);
      this.btnUnGroup.Name = "btnUnGroup";
      this.btnUnGroup.Size = new System.Drawing.Size(71, 35);
      this.btnUnGroup.TabIndex = 6;
      this.btnUnGroup.Text = "UnGroup";
      this.btnUnGroup.UseVisualStyleBackColor = true;
      this.btnUnGroup.Click += new System.EventHandler(this.btnUnGroup_Click);
      // 
      // btnDeselect
      // 
      this.btnDeselect.Location = new System.Drawing.Point(234, 3);
      this.btnDeselect.Name = "btnDeselect";
      this.btnDeselect.Size = new System.Drawing.Size(71, 35);
      this.btnDeselect.TabIndex = 7;
      this.btnDeselect.Text = "Deselect All";
      this.btnDeselect.UseVisualStyleBackColor = true;
      this.btnDeselect.Click += new System.EventHandler(this.btnDeselect_Click);
      // 
      // btnSelectIntersecting
      // 
      this.btnSelectIntersecting.Enabled = false;
      this.btnSelectIntersecting.Location = new System.Drawing.Point(3, 44);
      this.btnSelectIntersecting.Name = "btnSelectIntersecting";
      this.btnSelectIntersecting.Size = new System.Drawing.Size(71, 35);
      this.btnSelectIntersecting.TabIndex = 8;
      this.btnSelectIntersecting.Text = "Select Intersecting";
      this.btnSelectIntersecting.UseVisualStyleBackColor = true;
      this.btnSelectIntersecting.Click += new System.EventHandler(this.btnSelectIntersecting_Click);
      // 
      // btnSendToBack
      // 
      this.btnSendToBack.AccessibleName = "Send to Back";
      this.btnSendToBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.btnSendToBack.Enabled = false;
      this.btnSendToBack.Location = new System.Drawing.Point(80, 44);
      this.btnSendToBack.Name = "btnSendToBack";
      this.btnSendToBack.Size = new System.Drawing.Size(71, 35);
      this.btnSendToBack.TabIndex = 9;
      this.btnSendToBack.Text = "Send to Back";
      this.btnSendToBack.UseVisualStyleBackColor = true;
      this.btnSendToBack.Click += new System.EventHandler(this.btnSendToBack_Click);
      // 
      // btnBringToFront
      // 
      this.btnBringToFront.AccessibleName = "Bring to Front";
      this.btnBringToFront.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.btnBringToFront.Enabled = false;
      this.btnBringToFront.Location = new System.Drawing.Point(157, 44);
      this.btnBringToFront.Name = "btnBringToFront";
      this.btnBringToFront.Size = new System.Drawing.Size(71, 35);
      this.btnBringToFront.TabIndex = 10;
      this.btnBringToFront.Text = "Bring to Front";
      this.btnBringToFront.UseVisualStyleBackColor = true;
      this.btnBringToFront.Click += new System.EventHandler(this.btnBringToFront_Click);
      // 
      // frmPPGrouping
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.ClientSize = new System.Drawing.Size(540, 425);
      this.Controls.Add(this.tableLayoutPanel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "frmPPGrouping";
      this.Opacity = 0D;
      this.Text = "frmGroupingInfo";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel4.PerformLayout();
      this.flowLayoutPanel2.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TreeView trePresentation;
    private System.Windows.Forms.ListBox lstImages;
    private System.Windows.Forms.Button btnSelectAllButTitle;
    private System.Windows.Forms.Button btnSelectIntersecting;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btnGroup;
    private System.Windows.Forms.Button btnUnGroup;
    private System.Windows.Forms.Button btnDeselect;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.Button btnSendToBack;
    private System.Windows.Forms.Button btnBringToFront;
  }
}
