/*
 * Makes a borderless window that shows the screen beneath it re-colored in grayscale or in a
 * black-and-white style. When the form is shown, moved or resized it hides itself, copies the
 * screen under its client area into _ScreenShot, then shows itself again. Paint draws that copy
 * through a color matrix chosen by filterType and overlays the _Background image. Dragging works
 * through hit-test handling in WndProc, the arrow keys move the form 10 pixels at a time, and each
 * move takes a new screenshot. Until the first click or key press, an info label covers the view.
 */
using GarsaNex.PAW.Common;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GarsaNex.PAW.Converters.Word.Verifiers.UseColor
{
    public partial class UseColorFilter : Form
    {

        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 0x1;
        private const int HTCAPTION = 0x2;
        /// <summary>
        /// Selects the matrix used in Paint; it can be changed at any time and takes effect on the
        /// next repaint.
        /// </summary>
        private enFilterType filterType;

        public enFilterType FiletrType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        public enum enFilterType
        {
            GrayScale,
            BlacknWhite,
        }

        public UseColorFilter()
        {

            InitializeComponent();
            // The window region joins a 300x300 circle and a smaller ellipse at the lower right
            // under winding fill, so clicks and drawing outside that shape fall through to what is
            // behind the form.
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(0, 0, 300, 300);
            gp.FillMode = FillMode.Winding;
            gp.AddEllipse(189, 185, 111, 115);
            this.Region = new System.Drawing.Region(gp);
            string[] sr = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
            // Loaded once and drawn unscaled over the top-left 300x300 pixels on every paint.
            _Background = new Bitmap(GarsaNex.PAW.Common.ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.Filter.png"));
            this.lblInfo.Text = ResourceManager.GetString("MSG_BW_FILTER_INFO");
        }

        /// <summary>
        /// Reporting client hits as the caption makes a drag anywhere inside the shape move the
        /// window like a title bar.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Swallowed because the client area now acts as a caption, where a double-click would
            // otherwise try to maximize or restore the window.
            if (m.Msg == 0xA3 /*WM_NCLBUTTONDBLCLK*/)
            { return; }
            else if (m.Msg == 0xA1 /*WM_NCLBUTTONDOWN*/ || m.Msg == WM_LBUTTONDOWN)
            {
                if (lblInfo.Visible)
                {
                    lblInfo.Visible = false;
                }
            }
            else if (m.Msg == 8 /*WM_KILLFOCUS*/){
                this.Close();
            }
            else if (m.Msg == WM_NCHITTEST)
            {
                base.WndProc(ref m);
                // Any hit-test result other than the client area closes the form before the
                // caption result is returned.
                if (((int)m.Result) != HTCLIENT) this.Close();
                m.Result = (IntPtr)HTCAPTION;
                return;
            }
            base.WndProc(ref m);
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Nothing is drawn until a screenshot exists, which first happens when the form becomes
        /// visible.
        /// </summary>
        private void BlackNwhiteFilter_Paint(object sender, PaintEventArgs e)
        {
            if (_ScreenShot != null)
            {
                ImageAttributes attributes = new ImageAttributes();
                ColorMatrix colorMatrix;
                // Each output channel takes the same weighted sum of the inputs; for example,
                // R=200, G=100, B=50 gives 59.8 + 58.7 + 5.7 = 124.2 in red, green and blue alike.
                if (filterType == enFilterType.GrayScale)
                {
                    colorMatrix = new ColorMatrix(new float[][]{
                        new float[] {0.299f, 0.299f, 0.299f, 0f, 0f},   // red scaling factor of 0.299
                        new float[] {0.587f, 0.587f, 0.587f, 0f, 0f},   // green scaling factor of 0.587
                        new float[] {0.114f, 0.114f, 0.114f, 0f, 0f},   // blue scaling factor of 0.114
                        new float[] {0.0f, 0.0f, 0.0f, 1f, 0f},        // alpha scaling factor of 1
                        new float[] {0.0f, 0.0f, 0.0f, 0f, 1f}});
                    attributes.SetColorMatrix(colorMatrix);
                }
                else
                {
                    // Starts from the identity matrix, scales the diagonal by the given factors
                    // and writes only the K channel, with the threshold set before the matrix.
                    colorMatrix = new ColorMatrix();
                    colorMatrix.Matrix00 = 0.007f;
                    colorMatrix.Matrix11 = 0.007f;
                    colorMatrix.Matrix22 = 0.007f;
                    colorMatrix.Matrix33 = 0.007f;
                    colorMatrix.Matrix44 = 1f;
                    attributes.SetThreshold(-1f);
                    attributes.SetColorMatrix(colorMatrix);
                    attributes.SetOutputChannel(ColorChannelFlag.ColorChannelK);
                }
                 

                GraphicsPath gp = new GraphicsPath();
                // While the info label shows, the view stays white and the screenshot is not
                // drawn.
                if (lblInfo.Visible)
                {
                    e.Graphics.Clear(System.Drawing.Color.White);
                }
                else
                {
                    e.Graphics.DrawImage(_ScreenShot,
                        new Rectangle(0, 0, _ScreenShot.Width, _ScreenShot.Height),
                        0,
                        0,
                        _ScreenShot.Width,
                        _ScreenShot.Height, GraphicsUnit.Pixel, attributes);
                }

                // Drawn after the filtered image so the background picture always sits on top of
                // it.
                e.Graphics.DrawImage(_Background, new Rectangle(0, 0, 300, 300), 
                        0, 0, 300, 300, GraphicsUnit.Pixel);
                

            }
        }

        Bitmap _ScreenShot = null;
        Bitmap _Background = null;
        private void BlackNwhiteFilter_LocationChanged(object sender, EventArgs e)
        {
            if (this.Visible) GetScennShot();
        }

        private void GetScennShot()
        {
            // The form is made transparent before copying so its own pixels do not appear in the
            // capture.
            this.Opacity = 0;
            if (_ScreenShot != null)  _ScreenShot.Dispose();
            // The old bitmap is disposed first and the new one matches the current client size, so
            // a resize gets a bitmap of the new size.
            _ScreenShot = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(_ScreenShot))
            {
                // Copies from the form's outer top-left corner, not from the client origin.
                g.CopyFromScreen(new System.Drawing.Point(this.Left, this.Top),
                    new System.Drawing.Point(0, 0),
                          _ScreenShot.Size);
                g.Flush();
            }
            this.Opacity = 100;
        }

        private void BlackNwhiteFilter_SizeChanged(object sender, EventArgs e)
        {
            GetScennShot();
        }

        private void BlackNwhiteFilter_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible) GetScennShot();
        }

        private void BlackNwhiteFilter_MouseClick(object sender, MouseEventArgs e)
        {
            if (lblInfo.Visible)
            {
                lblInfo.Visible = false;
            }
        }

        private void BlackNwhiteFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            char chr = e.KeyChar;

        }

        private void BlackNwhiteFilter_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void BlackNwhiteFilter_Leave(object sender, EventArgs e)
        {
            this.Close();
        }

        private void BlackNwhiteFilter_MouseDown(object sender, MouseEventArgs e)
        {
            if (lblInfo.Visible)
            {
                lblInfo.Visible = false;
            }
        }

        /// <summary>
        /// Any key press hides the info label before the key itself is handled.
        /// </summary>
        private void BlackNwhiteFilter_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {

            if (lblInfo.Visible)
            {
                lblInfo.Visible = false;
            }

            switch (e.KeyValue)
            {
                case (int)System.Windows.Forms.Keys.Escape:
                    this.Close();
                    break;
                case (int)System.Windows.Forms.Keys.Up:
                    // Moving changes Top or Left, which raises LocationChanged and refreshes the
                    // screenshot for the new spot.
                    if (this.Top > 0)
                    {
                        this.Top -= 10;
                    }
                    break;
                case (int)System.Windows.Forms.Keys.Down:
                    // The form may go lower until its middle reaches the working-area bottom; with
                    // Height 300 and a 1040-pixel working area it moves while Top is under 890.
                    if (this.Top + (this.Height / 2) < System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
                    {
                        this.Top += 10;
                    }
                    break;
                case (int)System.Windows.Forms.Keys.Right:
                    // Stops once the right edge reaches the primary screen's working-area width.
                    if (this.Left + this.Width < System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width) this.Left += 10;

                    break;
                case (int)(int)System.Windows.Forms.Keys.Left:
                    if (this.Left > 0) this.Left -= 10;
                    break;
            }

        }
    }
}
