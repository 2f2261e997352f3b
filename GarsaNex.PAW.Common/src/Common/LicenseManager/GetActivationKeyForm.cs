/*
 * Asks the user whether to get the activation key over the Internet or by e-mail. The product name
 * is put into the message at construction. After the modal dialog closes, the caller checks the
 * dialog result and then ActivateByInternet or ActivateByEmail. Both radio buttons sit directly on
 * the form, so checking one unchecks the other. The Internet option starts checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GarsaNex.PAW.Common.Properties;

namespace GarsaNex.PAW.Common.LicenseManager
{
	#region GetActivationKeyForm

	/// <summary>
	/// Dialog for choosing how to get the activation key.
	/// </summary>
	public class GetActivationKeyForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.RadioButton RBInternet;
		private System.Windows.Forms.RadioButton RBEmail;
		private System.Windows.Forms.Button BTNOk;
		private System.Windows.Forms.Button BTNCancel;
		private System.Windows.Forms.Label LBLMessage;

        #region Constructor

        /// <summary>
        /// Like the e-mail dialog, this replaces every "&lt;ProductName&gt;" in the resource text
        /// after the label exists.
        /// </summary>
        public GetActivationKeyForm(string sProductName)
        {
            InitializeComponent();

            // Setup the message
            string sMessage = Resources.ActivationOptions;
            this.LBLMessage.Text = sMessage.Replace("<ProductName>", sProductName);

        } // GetActivationKeyForm

        #endregion Constructor

        #region Methods

        /// <summary>
        /// True unless the user picked e-mail, since RBInternet starts checked; at most one of the
        /// two queries is true.
        /// </summary>
        public bool ActivateByInternet()
        {
            return this.RBInternet.Checked;
        } // ActivateByInternet

        public bool ActivateByEmail()
        {
            return this.RBEmail.Checked;
        } // ActivateByEmail

        #endregion // Methods

        #region Event Handlers

        /// <summary>
        /// The OK result comes from the button's DialogResult, and closing here only dismisses the
        /// form.
        /// </summary>
        private void BTNOk_Click(object sender, System.EventArgs e)
        {
            this.Close();
        } // BTNOk_Click

        /// <summary>
        /// CancelButton also maps Escape to this button.
        /// </summary>
        private void BTNCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        } // BTNCancel

        #endregion // Event Handlers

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
		
		#region Generated Code

		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.RBInternet = new System.Windows.Forms.RadioButton();
            this.RBEmail = new System.Windows.Forms.RadioButton();
            this.BTNOk = new System.Windows.Forms.Button();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.LBLMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(49, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 17);
            this.label1.TabIndex = 0;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Enabled = false;
            this.richTextBox1.Location = new System.Drawing.Point(12, 12);
            this.richTextBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(523, 63);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.TabStop = false;
            this.richTextBox1.Text = "";
            // 
            // RBInternet
            // 
            this.RBInternet.AutoSize = true;
            this.RBInternet.Checked = true;
            this.RBInternet.Location = new System.Drawing.Point(52, 95);
            this.RBInternet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.RBInternet.Name = "RBInternet";
            this.RBInternet.Size = new System.Drawing.Size(383, 21);
            this.RBInternet.TabIndex = 2;
            this.RBInternet.TabStop = true;
            this.RBInternet.Text = "Get Activation Key through the &Internet (Recommended)";
            this.RBInternet.UseVisualStyleBackColor = true;
            // 
            // RBEmail
            // 
            this.RBEmail.AutoSize = true;
            this.RBEmail.Location = new System.Drawing.Point(52, 124);
            this.RBEmail.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.RBEmail.Name = "RBEmail";
            this.RBEmail.Size = new System.Drawing.Size(222, 21);
            this.RBEmail.TabIndex = 3;
            this.RBEmail.Text = "Get Activation Key via &E-mail...";
            this.RBEmail.UseVisualStyleBackColor = true;
            // 
            // BTNOk
            // 
            this.BTNOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTNOk.Location = new System.Drawing.Point(309, 167);
            this.BTNOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BTNOk.Name = "BTNOk";
            this.BTNOk.Size = new System.Drawing.Size(112, 30);
            this.BTNOk.TabIndex = 4;
            this.BTNOk.Text = "&OK";
            this.BTNOk.UseVisualStyleBackColor = true;
            this.BTNOk.Click += new System.EventHandler(this.BTNOk_Click);
            // 
            // BTNCancel
            // 
            this.BTNCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BTNCancel.Location = new System.Drawing.Point(424, 167);
            this.BTNCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(108, 30);
            this.BTNCancel.TabIndex = 5;
            this.BTNCancel.Text = "&Cancel";
            this.BTNCancel.UseVisualStyleBackColor = true;
            this.BTNCancel.Click += new System.EventHandler(this.BTNCancel_Click);
            // 
            // LBLMessage
            // 
            this.LBLMessage.Location = new System.Drawing.Point(12, 12);
            this.LBLMessage.Name = "LBLMessage";
            this.LBLMessage.Size = new System.Drawing.Size(523, 71);
            this.LBLMessage.TabIndex = 6;
            // 
            // GetActivationKeyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.BTNCancel;
            this.ClientSize = new System.Drawing.Size(549, 210);
            this.ControlBox = false;
            this.Controls.Add(this.LBLMessage);
            this.Controls.Add(this.BTNCancel);
            this.Controls.Add(this.BTNOk);
            this.Controls.Add(this.RBEmail);
            this.Controls.Add(this.RBInternet);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "GetActivationKeyForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Get Activation Key";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
	#endregion // GetActivationKeyForm

}
