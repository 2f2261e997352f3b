namespace GarsaNex.PAW.Converters.Word.Verifiers.UseColor
{
    partial class UseColorFilter
    {
        private System.ComponentModel.IContainer components = null;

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
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AccessibleName = "Black and White Filter, Press Esc to Close";
            this.lblInfo.BackColor = System.Drawing.SystemColors.Window;
            this.lblInfo.Location = new System.Drawing.Point(68, 103);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(156, 83);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UseColorFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfo);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 300);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "BlackNwhiteFilter";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Grayscale filter";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BlackNwhiteFilter_MouseClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BlackNwhiteFilter_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BlackNwhiteFilter_MouseClick);
            this.SizeChanged += new System.EventHandler(this.BlackNwhiteFilter_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.BlackNwhiteFilter_VisibleChanged);
            this.Leave += new System.EventHandler(this.BlackNwhiteFilter_Leave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BlackNwhiteFilter_MouseDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BlackNwhiteFilter_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BlackNwhiteFilter_KeyUp);
            this.LocationChanged += new System.EventHandler(this.BlackNwhiteFilter_LocationChanged);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.BlackNwhiteFilter_PreviewKeyDown);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label lblInfo;
    }
}
