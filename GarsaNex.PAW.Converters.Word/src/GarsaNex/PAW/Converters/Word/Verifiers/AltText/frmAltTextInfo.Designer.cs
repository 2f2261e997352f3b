using System.Windows;
using GarsaNex.PAW.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word.Verifiers.AltText
{
    partial class frmAltTextInfo
    {
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.ListBox lstImages;
        protected System.Windows.Forms.CheckBox chkInline;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private wpfAltText _wpfAltTextInfo;
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lstImages = new System.Windows.Forms.ListBox();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfAltTextInfo = new wpfAltText();
            this.chkInline = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            //
            //tableLayoutPanel
            //
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lstImages, 0, 0);
            this.tableLayoutPanel.Controls.Add(this._elementHost, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(500, 552);
            this.tableLayoutPanel.TabIndex = 0;

            //
            //lstImages
            //
            this.lstImages.AccessibleDescription = "Images in document List";
            this.lstImages.AccessibleName = "List of images";
            this.lstImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstImages.FormattingEnabled = true;
            this.lstImages.HorizontalScrollbar = true;
            this.lstImages.Location = new System.Drawing.Point(3, 3);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(494, 212);
            this.lstImages.TabIndex = 0;
            this.lstImages.SelectedValueChanged += new System.EventHandler(this.lstImages_SelectedValueChanged);
            this.lstImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstImages_KeyDown);
            //
            //_elementHost
            //
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 221);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(494, 323);
            this._elementHost.TabIndex = 1;
            this._elementHost.Child = this._wpfAltTextInfo;
            // 
            // chkInline
            // 
            this.chkInline.AccessibleDescription = "Embed as an inline image";
            this.chkInline.AccessibleName = "";
            this.chkInline.AutoSize = true;
            this.chkInline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkInline.Location = new System.Drawing.Point(3, 511);
            this.chkInline.Name = "chkInline";
            this.chkInline.Size = new System.Drawing.Size(494, 16);
            this.chkInline.TabIndex = 5;
            this.chkInline.Text = "Embed as an inline image";
            this.chkInline.UseVisualStyleBackColor = true;
            this.chkInline.Visible = false;
            this.chkInline.CheckedChanged += new System.EventHandler(this.chkInline_CheckedChanged);
            // 
            // frmAltTextInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(500, 552);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmAltTextInfo";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAltTextInfo_KeyDown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
