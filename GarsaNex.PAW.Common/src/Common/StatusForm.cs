/*
 * Shows a small, topmost tool window centered on screen, with a logo, a status label and a
 * progress bar that starts hidden. The constructor swaps the designer title, the resource id
 * APPLICATION_NAME, for its localized text through ResourceManager.GetString. SetStatus marshals
 * each change onto the UI thread with Invoke, so the form's handles must exist before it is
 * called.
 */
using System.Windows.Forms;
using System.Drawing;

namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Summary description for StatusForm.
	/// </summary>
	public class StatusForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.PictureBox pictureBox1;

		public StatusForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//initialize the strings according to the resource manager
			Text = ResourceManager.GetString(Text);

			// Pumps pending messages so the new window paints before the caller goes on with its
			// work.
			Application.DoEvents();
			BringToFront();
		}


		/// <summary>
		/// Set the progress information.  The message is shown as given, and the
		/// progress percentage will be updated in real time.  Setting progress to less than 0 will cause 
		/// the status bar to disappear altogether. 
		/// </summary>
		/// <param name="progress"></param>
		/// <param name="maxProgress"></param>
		/// <param name="msg"></param>
		public void SetStatus(int progress, int maxProgress, string msg)
		{
			// A negative progress hides the bar. Progress above maxProgress is clamped, so (15,
			// 10) shows a full bar.
			if (progress >= 0)
			{
				if (progress > maxProgress)
					progress = maxProgress;
			
				progressBar.Invoke(new MethodInvoker(() => progressBar.Visible = true));
                progressBar.Invoke(new MethodInvoker(() => progressBar.Maximum = maxProgress));
                progressBar.Invoke(new MethodInvoker(() => progressBar.Value = progress));
            }
			else
			{
                progressBar.Invoke(new MethodInvoker(() => progressBar.Visible = false));
            }

			// A null msg leaves the label text unchanged.
			if (msg != null)
			{
                lblStatus.Invoke(new MethodInvoker(() => lblStatus.Text = msg));
            }
            Application.DoEvents();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusForm));
			this.lblStatus = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblStatus.ForeColor = System.Drawing.Color.Black;
			this.lblStatus.Location = new System.Drawing.Point(124, 31);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(0, 16);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.UseWaitCursor = true;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(127, 77);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(288, 11);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 1;
			this.progressBar.UseWaitCursor = true;
			this.progressBar.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.AccessibleName = "The Dog Logo";
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(12, 5);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(83, 107);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.UseWaitCursor = true;
			// 
			// StatusForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(437, 115);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "StatusForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "APPLICATION_NAME";
			this.TopMost = true;
			this.UseWaitCursor = true;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
