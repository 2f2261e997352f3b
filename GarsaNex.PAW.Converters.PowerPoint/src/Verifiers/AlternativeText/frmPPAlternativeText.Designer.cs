using System.Drawing;
using System.Windows.Forms;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.AlternativeText
{
    public partial class frmPPAlternativeText : VerifierBase
    {
        #region Windows Form Designer generated code

        protected System.Windows.Forms.ListBox lstImages;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.CheckBox chkInline;
        System.Windows.Forms.Integration.ElementHost _elementHost;
        wpfAltText _wpfPPAltTextInfo;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            lstImages = new System.Windows.Forms.ListBox();
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _elementHost = new System.Windows.Forms.Integration.ElementHost();
            _wpfPPAltTextInfo = new GarsaNex.PAW.Common.wpfAltText();
            chkInline = new System.Windows.Forms.CheckBox();
            tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstImages
            // 
            lstImages.AccessibleDescription = "";
            lstImages.AccessibleName = "List of images in document";
            lstImages.BorderStyle = BorderStyle.FixedSingle;
            lstImages.Dock = DockStyle.Fill;
            lstImages.FormattingEnabled = true;
            lstImages.HorizontalScrollbar = true;
            lstImages.Location = new System.Drawing.Point(3, 3);
            lstImages.Name = "lstImages";
            lstImages.Size = new System.Drawing.Size(377, 202);
            lstImages.TabIndex = 0;
            lstImages.SelectedValueChanged += lstImages_SelectedValueChanged;
            lstImages.KeyDown += lstImages_KeyDown;
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoScroll = true;
            tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel.BackColor = SystemColors.Window;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(lstImages, 0, 0);
            tableLayoutPanel.Controls.Add(_elementHost, 0, 1);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 2;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            tableLayoutPanel.Size = new System.Drawing.Size(383, 522);
            tableLayoutPanel.TabIndex = 2;
            // 
            // _elementHost
            // 
            _elementHost.Dock = DockStyle.Fill;
            _elementHost.Location = new System.Drawing.Point(3, 211);
            _elementHost.Name = "_elementHost";
            _elementHost.Size = new System.Drawing.Size(377, 308);
            _elementHost.TabIndex = 1;
            _elementHost.Child = _wpfPPAltTextInfo;
            // 
            // chkInline
            // 
            chkInline.AccessibleDescription = "Identify the selected image as an inline image";
            chkInline.AccessibleName = "";
            chkInline.AutoSize = true;
            chkInline.Dock = DockStyle.Fill;
            chkInline.FlatStyle = FlatStyle.Flat;
            chkInline.Location = new System.Drawing.Point(3, 481);
            chkInline.Name = "chkInline";
            chkInline.Size = new System.Drawing.Size(377, 16);
            chkInline.TabIndex = 4;
            chkInline.Text = "Embed as an inline image";
            chkInline.UseVisualStyleBackColor = true;
            chkInline.Visible = false;
            chkInline.CheckedChanged += chkInline_CheckedChanged;
            // 
            // frmPPAlternativeText
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(383, 522);
            Controls.Add(tableLayoutPanel);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmPPAlternativeText";
            KeyDown += frmPPAltTextInfo_KeyDown;
            tableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
