/*
 * Shows a borderless round window that previews the screen beneath it through a grayscale or
 * black-and-white color filter. Whenever the window is shown, resized or moved, GetScennShot hides
 * it, copies the screen area under it into _ScreenShot and shows it again. The Paint handler then
 * draws that capture through a ColorMatrix chosen by filterType and lays the _Background image
 * over it. Dragging works because WndProc reports the client area as a caption, and the arrow keys
 * move the window in 10 pixel steps, so both paths end in a fresh capture. The info label covers
 * the preview until the first click or key press.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.UseColor
{
    public partial class UseColorFilter : Form
    {
        /// <summary>
        /// Chooses which color matrix BlackNwhiteFilter_Paint applies; the field defaults to
        /// GrayScale, the first member.
        /// </summary>
        public enum enFilterType
        {
            GrayScale,
            BlacknWhite
        }
        private enFilterType filterType;

        public enFilterType FiletrType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_NCHITTEST = 0x0084;
        private const int HTCLIENT = 0x0001;
        private const int HTCAPTION = 0x0002;

        /// <summary>
        /// Captured copy of the screen under the window. Each GetScennShot disposes the old copy
        /// and replaces it, and Paint draws nothing while it is null.
        /// </summary>
        private Bitmap _ScreenShot;
        /// <summary>
        /// Overlay image drawn over the preview at a fixed 300 by 300 on every paint.
        /// </summary>
        private Bitmap _Background;

        public UseColorFilter()
        {
            InitializeComponent();
            //Circular Region
            System.Drawing.Drawing2D.GraphicsPath grPath = new System.Drawing.Drawing2D.GraphicsPath();
            // With Winding fill, the region is the union of a 300 pixel circle and a smaller
            // ellipse whose bounding box ends at the form's lower right corner (189+111 = 300,
            // 185+115 = 300). Drawing and mouse input outside that shape do not reach the window.
            grPath.AddEllipse(0, 0, 300, 300);
            grPath.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
            grPath.AddEllipse(189, 185, 111, 115);
            this.Region = new Region(grPath);

            System.Reflection.Assembly _assembly;

            _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var res = _assembly.GetManifestResourceNames();
            _Background = Converters.PowerPoint.Properties.Resources.Filter;
            lblInfo.Text = ResourceManager.GetString("MSG_BW_FILTER_INFO");
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case 0xa3: // leftbutton double click
                    return;
                // Messages 161 and WM_LBUTTONDOWN only hide the info label; the break then lets
                // default processing run below.
                case 161:
                case WM_LBUTTONDOWN: //Left mouse button down
                    if( lblInfo.Visible == true)
                        lblInfo.Visible = false;

                    break;

                // Message 0x0008 closes the filter window before default processing.
                case 0x0008:
                    this.Close();
                    break;

                // Default processing runs first so its hit-test result can be inspected, and any
                // result other than HTCLIENT closes the form. Otherwise the result is replaced
                // with HTCAPTION, so pressing and dragging anywhere in the client area moves this
                // borderless window. Returning here skips the second base call below.
                case WM_NCHITTEST:
                    base.WndProc(ref m);
                    if ((int)m.Result != HTCLIENT)
                        this.Close();
                    m.Result = (IntPtr)HTCAPTION;
                    return;
            }
            base.WndProc(ref m);
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BlackNwhiteFilter_Paint(object sender, PaintEventArgs e)
        {
            if (_ScreenShot != null)
            {ImageAttributes imageAttributes = new ImageAttributes();
                ColorMatrix colorMatrix;
                // In the grayscale matrix each row is an input channel and each column an output,
                // so every output channel becomes .299R + .587G + .114B; pure red (255,0,0) gives
                // about 76 in all three channels.
                if (filterType == enFilterType.GrayScale)
                {
                     
                     colorMatrix = new ColorMatrix(new float[][]{new float[] {.299F,.299F,.299f, 0, 0},
                                               new float[] {.587F,.587F,.587f, 0, 0},
                                               new float[] {.114F,.114F,.114f, 0, 0},
                                               new float[] {     0,     0,  0, 1, 0},
                                               new float[] {     0,     0,  0, 0, 1}});
                        imageAttributes.SetColorMatrix(colorMatrix);
                }
                else
                {
                    colorMatrix = new ColorMatrix();
                    colorMatrix.Matrix00 = 0.007F;
                    colorMatrix.Matrix11 = 0.007F;
                    colorMatrix.Matrix22 = 0.007F;
                    colorMatrix.Matrix33 = 0.007F;
                    colorMatrix.Matrix44 = 1F;
                    imageAttributes.SetThreshold(-1f);
                    imageAttributes.SetColorMatrix(colorMatrix);
                    imageAttributes.SetOutputChannel(ColorChannelFlag.ColorChannelK);                    
                }
                System.Drawing.Drawing2D.GraphicsPath grPath = new System.Drawing.Drawing2D.GraphicsPath();
                // While the info label is still showing, a plain white fill replaces the preview;
                // the overlay below is drawn in both cases.
                if (lblInfo.Visible == true)
                    e.Graphics.Clear(Color.White);
                else
                    e.Graphics.DrawImage(_ScreenShot, new Rectangle(0, 0, _ScreenShot.Width, _ScreenShot.Height), 0, 0, _ScreenShot.Width, _ScreenShot.Height, GraphicsUnit.Pixel, imageAttributes);
                e.Graphics.DrawImage(_Background, new Rectangle(0, 0, 300, 300), 0, 0,300, 300, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Recaptures only while the form is visible; both WndProc drags and arrow-key moves end up
        /// here.
        /// </summary>
        private void BlackNwhiteFilter_LocationChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
                GetScennShot();
        }

        private void GetScennShot()
        {
            // Opacity is zeroed before copying so the window itself is not in the capture, then
            // raised again afterwards.
            this.Opacity = 0;
            if (_ScreenShot != null)
                _ScreenShot.Dispose();
            _ScreenShot = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            using (Graphics grp = Graphics.FromImage(_ScreenShot))
            {
                // Because the form has no border, Left and Top are also the screen origin of the
                // client area, so the capture lines up with what the window covers.
                grp.CopyFromScreen(new Point(this.Left, this.Top), new Point(0, 0), _ScreenShot.Size);
                grp.Flush();
            }
            this.Opacity = 100;
        }

        /// <summary>
        /// Recaptures at the new client size so the bitmap matches the area drawn in Paint.
        /// </summary>
        private void BlackNwhiteFilter_SizeChanged(object sender, EventArgs e)
        {
            this.GetScennShot();
        }

        /// <summary>
        /// Makes the first capture when the form becomes visible.
        /// </summary>
        private void BlackNwhiteFilter_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
            this.GetScennShot();
        }

        /// <summary>
        /// Wired to both MouseUp and MouseClick; the first mouse interaction uncovers the preview
        /// by hiding the info label.
        /// </summary>
        private void BlackNwhiteFilter_MouseClick(object sender, MouseEventArgs e)
        {
            if (lblInfo.Visible == true)
                lblInfo.Visible = false;
        }

        private void BlackNwhiteFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
        }

        private void BlackNwhiteFilter_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Leaving the form closes it.
        /// </summary>
        private void BlackNwhiteFilter_Leave(object sender, EventArgs e)
        {
            Close();
        }

        private void BlackNwhiteFilter_MouseDown(object sender, MouseEventArgs e)
        {
            if (lblInfo.Visible == true)
                lblInfo.Visible = false;
        }

        /// <summary>
        /// Any key first hides the info label. Escape closes the form, and the arrow keys move it
        /// 10 pixels, each move raising LocationChanged and so a new capture.
        /// </summary>
        private void BlackNwhiteFilter_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (lblInfo.Visible == true)
                lblInfo.Visible = false;

            switch (e.KeyValue)
            {
                case (int)Keys.Escape:
                    {
                        Close();
                        break;
                    }
                case (int)Keys.Up:
                    {
                        // The bound is checked before stepping, so a Top of 5 becomes -5 and then
                        // stops moving up.
                        if (this.Top > 0)
                            this.Top = this.Top - 10;
                        break;
                    }
                case (int)Keys.Down:
                    {
                        // Down and Right step only while the form's far edge is short of the
                        // primary screen's working area height or width.
                        if ((this.Top + this.Height) < Screen.PrimaryScreen.WorkingArea.Height)
                            this.Top = this.Top + 10;
                        break;
                    }
                case (int)Keys.Right:
                    {
                        if ((this.Left + this.Width) < Screen.PrimaryScreen.WorkingArea.Width)
                            this.Left = this.Left + 10;
                        break;
                    }
                case (int)Keys.Left:
                    {
                        if ((this.Left > 0))
                            this.Left = this.Left - 10;
                        break;
                    }
            }
            
        }
    }
}
