namespace GarsaNex.PAW.Converters.Word.Verifiers.Styles
  {
  partial class frmStylesInfo
    {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
      {
        if( disposing && ( components != null ) )
          {
            components.Dispose( );
          }
        base.Dispose( disposing );
      }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent ()
      {
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        errorPanel = new System.Windows.Forms.TableLayoutPanel();
        pboxWarning = new System.Windows.Forms.PictureBox();
        lblMessage = new System.Windows.Forms.Label();
        label1 = new System.Windows.Forms.Label();
        lstStyles = new System.Windows.Forms.ListBox();
        label3 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        lstStyleUsage = new System.Windows.Forms.ListBox();
        tableLayoutPanel1.SuspendLayout();
        errorPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(pboxWarning)).BeginInit();
        SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoScroll = true;
        tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel1.ColumnCount = 1;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.Controls.Add(errorPanel, 0, 0);
        tableLayoutPanel1.Controls.Add(label1, 0, 1);
        tableLayoutPanel1.Controls.Add(lstStyles, 0, 2);
        tableLayoutPanel1.Controls.Add(label3, 0, 3);
        tableLayoutPanel1.Controls.Add(label2, 0, 4);
        tableLayoutPanel1.Controls.Add(lstStyleUsage, 0, 5);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 6;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.Size = new System.Drawing.Size(810, 638);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // errorPanel
        // 
        errorPanel.AutoScroll = true;
        errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        errorPanel.ColumnCount = 2;
        errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 57F));
        errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 92.8839467F));
        errorPanel.Controls.Add(pboxWarning, 0, 0);
        errorPanel.Controls.Add(lblMessage, 1, 0);
        errorPanel.Location = new System.Drawing.Point(4, 4);
        errorPanel.Margin = new System.Windows.Forms.Padding(4);
        errorPanel.Name = "errorPanel";
        errorPanel.RowCount = 1;
        errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        errorPanel.Size = new System.Drawing.Size(801, 75);
        errorPanel.TabIndex = 0;
        errorPanel.Visible = false;
        // 
        // pboxWarning
        // 
        pboxWarning.AccessibleDescription = "Warning";
        pboxWarning.Location = new System.Drawing.Point(4, 12);
        pboxWarning.Margin = new System.Windows.Forms.Padding(4, 12, 4, 4);
        pboxWarning.Name = "pboxWarning";
        pboxWarning.Size = new System.Drawing.Size(48, 48);
        pboxWarning.TabIndex = 4;
        pboxWarning.TabStop = false;
        // 
        // lblMessage
        // 
        lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
        lblMessage.Location = new System.Drawing.Point(61, 0);
        lblMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblMessage.Name = "lblMessage";
        lblMessage.Size = new System.Drawing.Size(736, 75);
        lblMessage.TabIndex = 0;
        lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(4, 83);
        label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(150, 20);
        label1.TabIndex = 1;
        label1.Text = "Styles in Document:";
        // 
        // lstStyles
        // 
        lstStyles.AccessibleName = "List of Styles Used in Document";
        lstStyles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lstStyles.Dock = System.Windows.Forms.DockStyle.Fill;
        lstStyles.FormattingEnabled = true;
        lstStyles.ItemHeight = 20;
        lstStyles.Location = new System.Drawing.Point(4, 111);
        lstStyles.Margin = new System.Windows.Forms.Padding(4, 8, 4, 4);
        lstStyles.Name = "lstStyles";
        lstStyles.Size = new System.Drawing.Size(802, 211);
        lstStyles.TabIndex = 2;
        lstStyles.SelectedIndexChanged += lstStyles_SelectedIndexChanged;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Dock = System.Windows.Forms.DockStyle.Fill;
        label3.Location = new System.Drawing.Point(4, 330);
        label3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(802, 20);
        label3.TabIndex = 3;
        label3.Text = "Style Usage in Document:";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Dock = System.Windows.Forms.DockStyle.Fill;
        label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        label2.Location = new System.Drawing.Point(4, 350);
        label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(802, 17);
        label2.TabIndex = 4;
        label2.Text = "(Text in Document's Headers and Footers will be skipped)";
        // 
        // lstStyleUsage
        // 
        lstStyleUsage.AccessibleName = "Style Usage in Document (Text in Document\'s Headers and Footers will be Skipped)";
        lstStyleUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lstStyleUsage.Dock = System.Windows.Forms.DockStyle.Fill;
        lstStyleUsage.FormattingEnabled = true;
        lstStyleUsage.ItemHeight = 20;
        lstStyleUsage.Location = new System.Drawing.Point(4, 375);
        lstStyleUsage.Margin = new System.Windows.Forms.Padding(4, 8, 4, 4);
        lstStyleUsage.Name = "lstStyleUsage";
        lstStyleUsage.Size = new System.Drawing.Size(802, 259);
        lstStyleUsage.TabIndex = 5;
        lstStyleUsage.SelectedIndexChanged += lstStyleUsage_SelectedIndexChanged;
        // 
        // frmStylesInfo
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        BackColor = System.Drawing.SystemColors.Window;
        ClientSize = new System.Drawing.Size(810, 638);
        Controls.Add(tableLayoutPanel1);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        Margin = new System.Windows.Forms.Padding(4);
        Name = "frmStylesInfo";
        Opacity = 0D;
        Text = "frmAltTextInfo";
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        errorPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(pboxWarning)).EndInit();
        ResumeLayout(false);
      }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ListBox lstStyleUsage;
    private System.Windows.Forms.ListBox lstStyles;
    private System.Windows.Forms.TableLayoutPanel errorPanel;
    private System.Windows.Forms.PictureBox pboxWarning;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label lblMessage;
    }
  }
