/*
 * Shows a fixed-size dialog in which the user reads a system key and types the activation key
 * obtained by e-mail. The caller constructs it with the product name, passes in the key through
 * SetSystemKey, and shows it modally. After it closes, the caller reads the result through
 * GetActivationKey. OK stays disabled until the activation box holds non-blank text, and the two
 * buttons decide whether ShowDialog returns OK or Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarsaNex.PAW.Common.Properties;

namespace GarsaNex.PAW.Common.LicenseManager
{
	#region ActivateViaEmailForm

	/// <summary>
	/// Dialog for activating the product via e-mail.
	/// </summary>
	public class ActivateViaEmailForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox RTBMessage;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TBSystemKey;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TBActivationKey;
		private System.Windows.Forms.Button BTNCancel;
		private System.Windows.Forms.Button BTNOk;
		private System.Windows.Forms.Label LBLMessage;

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because it creates LBLMessage. Every
        /// "&lt;ProductName&gt;" in the resource text is replaced, so "Activate
        /// &lt;ProductName&gt;" with "Foo" becomes "Activate Foo".
        /// </summary>
        public ActivateViaEmailForm(string sProductName)
        {
            InitializeComponent();

            //
            // Initialize the form contents
            string sMessage = Resources.ActivationEmailLbl;
            this.LBLMessage.Text = sMessage.Replace("<ProductName>", sProductName);
        } // ctr

        #endregion Constructor

        #region Event Code

        /// <summary>
        /// OK starts disabled, and only text with a non-whitespace character enables it; "   "
        /// keeps it disabled.
        /// </summary>
        private void TBActivationKey_TextChanged(object sender, System.EventArgs e)
		{
			if (this.TBActivationKey.Text.Trim() != "")
			{
				this.BTNOk.Enabled = true;
			}
			else
			{
				this.BTNOk.Enabled = false;
			}
		} // TBActivationKey_TextChanged

		/// <summary>
		/// ShowDialog returns OK because of the button's DialogResult property, not because of this
		/// handler.
		/// </summary>
		private void BTNOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		} // BTNOk_Click

        #endregion // Event Code

        #region Methods

        /// <summary>
        /// The box is read-only, so this method is the only way the key gets there.
        /// </summary>
        public void SetSystemKey(string sSysKey)
        {
            this.TBSystemKey.Text = sSysKey;
        } // SetSystemKey

        /// <summary>
        /// The text is returned whatever way the dialog closed, so only the dialog result tells
        /// whether it was confirmed.
        /// </summary>
        public string GetActivationKey()
        {
            return this.TBActivationKey.Text.Trim();
        } // GetActivationKey

        #endregion // Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		} // Dispose
		
		#region Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.RTBMessage = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TBSystemKey = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TBActivationKey = new System.Windows.Forms.TextBox();
            this.BTNCancel = new System.Windows.Forms.Button();
            this.BTNOk = new System.Windows.Forms.Button();
            this.LBLMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // RTBMessage
            // 
            this.RTBMessage.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.RTBMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.RTBMessage.Enabled = false;
            this.RTBMessage.Location = new System.Drawing.Point(12, 12);
            this.RTBMessage.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.RTBMessage.Name = "RTBMessage";
            this.RTBMessage.Size = new System.Drawing.Size(615, 28);
            this.RTBMessage.TabIndex = 0;
            this.RTBMessage.TabStop = false;
            this.RTBMessage.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 92);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Your System Information Key is:";
            // 
            // TBSystemKey
            // 
            this.TBSystemKey.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.TBSystemKey.Location = new System.Drawing.Point(15, 114);
            this.TBSystemKey.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TBSystemKey.Name = "TBSystemKey";
            this.TBSystemKey.ReadOnly = true;
            this.TBSystemKey.Size = new System.Drawing.Size(612, 22);
            this.TBSystemKey.TabIndex = 2;
            this.TBSystemKey.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 159);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(204, 17);
            this.label2.TabIndex = 3;
            this.label2.Text = "Enter your Activation Key here:";
            // 
            // TBActivationKey
            // 
            this.TBActivationKey.Location = new System.Drawing.Point(15, 183);
            this.TBActivationKey.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TBActivationKey.Name = "TBActivationKey";
            this.TBActivationKey.Size = new System.Drawing.Size(612, 22);
            this.TBActivationKey.TabIndex = 4;
            this.TBActivationKey.TextChanged += new System.EventHandler(this.TBActivationKey_TextChanged);
            // 
            // BTNCancel
            // 
            this.BTNCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BTNCancel.Location = new System.Drawing.Point(508, 226);
            this.BTNCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BTNCancel.Name = "BTNCancel";
            this.BTNCancel.Size = new System.Drawing.Size(119, 33);
            this.BTNCancel.TabIndex = 5;
            this.BTNCancel.Text = "&Cancel";
            this.BTNCancel.UseVisualStyleBackColor = true;
            // 
            // BTNOk
            // 
            this.BTNOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTNOk.Enabled = false;
            this.BTNOk.Location = new System.Drawing.Point(383, 226);
            this.BTNOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BTNOk.Name = "BTNOk";
            this.BTNOk.Size = new System.Drawing.Size(119, 33);
            this.BTNOk.TabIndex = 6;
            this.BTNOk.Text = "&OK";
            this.BTNOk.UseVisualStyleBackColor = true;
            this.BTNOk.Click += new System.EventHandler(this.BTNOk_Click);
            // 
            // LBLMessage
            // 
            this.LBLMessage.Location = new System.Drawing.Point(12, 12);
            this.LBLMessage.Name = "LBLMessage";
            this.LBLMessage.Size = new System.Drawing.Size(615, 80);
            this.LBLMessage.TabIndex = 7;
            // 
            // ActivateViaEmailForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.BTNCancel;
            this.ClientSize = new System.Drawing.Size(645, 276);
            this.ControlBox = false;
            this.Controls.Add(this.LBLMessage);
            this.Controls.Add(this.BTNOk);
            this.Controls.Add(this.BTNCancel);
            this.Controls.Add(this.TBActivationKey);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TBSystemKey);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RTBMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "ActivateViaEmailForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "E-mail Activation";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Generated Code
    }
	#endregion // ActivateViaEmailForm

}
