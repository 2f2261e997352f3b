using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using System.IO;
using System.Reflection;
using GarsaNex.PAW.Common.LicenseManager;
namespace GarsaNex.PAW.Common
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblYear;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.LinkLabel linkPawHome;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.LinkLabel linkViewLicenseTerms;
		private System.Windows.Forms.Label labelLicensedTo;
		private Label lblProductKey;
		private Label labelProductKey;
		private Label label4;
		private DataGridView grdModulesInfo;
		private Label lblVersion;
		private DataGridViewTextBoxColumn clName;
		private DataGridViewTextBoxColumn clVersion;
		private DataGridViewTextBoxColumn Name;
		private DataGridViewTextBoxColumn Version;
		private Label labelVersion;
		private Label lblRemainDays;
		private Label lblClient;

		/// <summary>
		/// Must run after InitializeComponent, because it fills and shows labels the designer
		/// creates.
		/// </summary>
		public AboutForm()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            lblProductKey.Visible = false;
            lblRemainDays.Visible = false;
            lblClient.Visible = false;
			LicenseManager.LicenseManager licenseManager = new LicenseManager.LicenseManager("PAW", "01000");
            // Resets the shared license type first, so any step that finds nothing leaves it
            // invalid rather than keeping a value from earlier.
            Globals.LicenseType = (int)LicenseTypes.InvalidLicense;
            // The designer text holds a {0} placeholder, which is replaced here with the current
            // year.
            lblYear.Text = string.Format(lblYear.Text, DateTime.Today.Year);
                string productKey;
                // Everything below, including the client name, is read only when a non-empty
                // product key exists.
                if (licenseManager.SettingFile != null && licenseManager.SettingFile.GetProductKey(out productKey) && string.IsNullOrEmpty(productKey) == false)
                {
                    lblProductKey.Visible = true;
                    labelProductKey.Text = productKey;
                    string activationKey;

                    if (licenseManager.SettingFile.GetActivationKey(out activationKey) && string.IsNullOrEmpty(activationKey) == false)
                    {
                        Globals.LicenseType = LicenseManager.LicenseManager.GetLicenseType(activationKey);
                        if (Globals.IsTrial)
                        {
                            lblRemainDays.Visible = true;
                            // Appends to the designer text, so the label reads as that prefix
                            // followed by the trial period.
                            lblRemainDays.Text += LicenseManager.LicenseManager.GetTrialPeriod(activationKey);
                        }
                    }

                string clientName;

                if (licenseManager.SettingFile.GetClientName(out clientName) && string.IsNullOrEmpty(clientName) == false)
                {
                    // Runs after the activation-key step, so a client name overrides any license
                    // type that step set.
                    Globals.LicenseType = (int)LicenseTypes.EducationalLicense;
                    lblClient.Visible = true;
                    string decodedClientName = string.Empty;
                    // An all-digit name uses the older encoding, where every three digits form one
                    // character code.
                    if (System.Text.RegularExpressions.Regex.IsMatch(clientName, @"^\d+$"))
                    {
                        // Old Client File Encoding
                        int i = 0;
                        int j = 0;
                        while (i < clientName.Length)
                        {
                            if (j < productKey.Length)
                            {
                                // Each code is reduced by the ASCII value of the product-key
                                // character at the same position; for example, the group 146 with
                                // key character 'A' (65) gives 81, which is 'Q'.
                                decodedClientName += ((char)(int.Parse(clientName.Substring(i, 3)) - Asc(productKey.Substring(j, 1)))).ToString();
                            }
                            else
                            {
                                // Once the key runs out, the remaining codes are used unchanged.
                                decodedClientName += ((char)int.Parse(clientName.Substring(i, 3))).ToString();
                            }

                            i = i + 3;
                            j++;
                        }
                    }
                    else
                    {
                        decodedClientName = clientName;
                    }

                    // Trim removes any padding left by the decoding before the name is appended to
                    // the prefix.
                    lblClient.Text += decodedClientName.Trim();
                }
              }
            if (licenseManager.SettingFile != null)
            {
                // Stores the edition computed above back into the settings file, so it must run
                // after the license type is settled.
                licenseManager.SettingFile.SetProductVersion(Globals.GetActivationType);
            }
            labelVersion.Text = "Version: " + Globals.GetActivationType + " Edition.";

            this.LoadVersionInfo();
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void linkViewLicenseTerms_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			FormLicenseTerms objFormLicenseTerms = new FormLicenseTerms();
			objFormLicenseTerms.ShowDialog();
		}

		private void linkPawHome_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(this.linkPawHome.Text);
		}

		private void AboutForm_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// function to load different modules version information in data grid
		/// </summary>
		private void LoadVersionInfo()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				this.lblVersion.Text = ResourceManager.GetString("MSG_ABOUT_1");
				// Searches every subfolder of the folder named by the AppFolder registry value.
				string[] exeFiles = Directory.GetFiles(RegistryUtility.GetValue("AppFolder"), "*.*", System.IO.SearchOption.AllDirectories);
				foreach (string exeFile in exeFiles)
				{
					try
					{
						// Lower-casing makes the extension check case-insensitive, so files ending
						// in .DLL or .EXE are also loaded.
						if (exeFile.ToLower().EndsWith(".exe") || exeFile.ToLower().EndsWith(".dll"))
						{
							// A file that fails to load only skips its own row, because the inner
							// catch keeps the loop going.
							System.Reflection.Assembly objAssembly = System.Reflection.Assembly.LoadFrom(exeFile);
							grdModulesInfo.Rows.Add(new string[] { objAssembly.GetName().Name, objAssembly.GetName().Version.ToString() });
						}
					}
					catch (Exception ex)
					{
						// All other per-file exceptions are swallowed without a log entry.
						if (ex is AccessViolationException)
						{
							ErrorLogger.LogException(ex);
						}
					}
				}
			}
			finally
			{
				// Restores the cursor even if the directory scan itself throws.
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// returns ASCII equivalent of a char
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		private static int Asc(string s)
		{
			// Returns only the first byte; a non-ASCII character is encoded as '?', which is 63.
			return Encoding.ASCII.GetBytes(s)[0];
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the designer components; the base class is disposed
			// in either case.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblYear = new System.Windows.Forms.Label();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.linkPawHome = new System.Windows.Forms.LinkLabel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.linkViewLicenseTerms = new System.Windows.Forms.LinkLabel();
			this.labelLicensedTo = new System.Windows.Forms.Label();
			this.lblProductKey = new System.Windows.Forms.Label();
			this.labelProductKey = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.grdModulesInfo = new System.Windows.Forms.DataGridView();
			this.Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Version = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lblVersion = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.lblRemainDays = new System.Windows.Forms.Label();
			this.lblClient = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdModulesInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.AccessibleName = "Logo of GarsaNex Technologies and CommonLook Office";
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(500, 74);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(8, 94);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(264, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Part of GarsaNex Inc. CommonLook Suite of Products";
			// 
			// lblYear
			// 
			this.lblYear.AutoSize = true;
			this.lblYear.Location = new System.Drawing.Point(8, 107);
			this.lblYear.Name = "lblYear";
			this.lblYear.Size = new System.Drawing.Size(290, 13);
			this.lblYear.TabIndex = 2;
			this.lblYear.Text = "© 1995-{0} GarsaNex Technologies Inc. All rights reserved.";
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox1.Location = new System.Drawing.Point(8, 349);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new System.Drawing.Size(359, 54);
			this.richTextBox1.TabIndex = 10;
			this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
			// 
			// linkPawHome
			// 
			this.linkPawHome.AutoSize = true;
			this.linkPawHome.Location = new System.Drawing.Point(8, 120);
			this.linkPawHome.Name = "linkPawHome";
			this.linkPawHome.Size = new System.Drawing.Size(247, 13);
			this.linkPawHome.TabIndex = 3;
			this.linkPawHome.TabStop = true;
			this.linkPawHome.Text = "https://www.accessibility-suite.example/cl-office/";
			this.linkPawHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPawHome_LinkClicked);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(410, 380);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 11;
			this.buttonClose.Text = "&Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// linkViewLicenseTerms
			// 
			this.linkViewLicenseTerms.AutoSize = true;
			this.linkViewLicenseTerms.Location = new System.Drawing.Point(8, 324);
			this.linkViewLicenseTerms.Name = "linkViewLicenseTerms";
			this.linkViewLicenseTerms.Size = new System.Drawing.Size(155, 13);
			this.linkViewLicenseTerms.TabIndex = 9;
			this.linkViewLicenseTerms.TabStop = true;
			this.linkViewLicenseTerms.Text = "View GarsaNex License Terms";
			this.linkViewLicenseTerms.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewLicenseTerms_LinkClicked);
			// 
			// labelLicensedTo
			// 
			this.labelLicensedTo.AutoSize = true;
			this.labelLicensedTo.Location = new System.Drawing.Point(18, 140);
			this.labelLicensedTo.Name = "labelLicensedTo";
			this.labelLicensedTo.Size = new System.Drawing.Size(0, 13);
			this.labelLicensedTo.TabIndex = 4;
			// 
			// lblProductKey
			// 
			this.lblProductKey.AutoSize = true;
			this.lblProductKey.Location = new System.Drawing.Point(12, 176);
			this.lblProductKey.Name = "lblProductKey";
			this.lblProductKey.Size = new System.Drawing.Size(68, 13);
			this.lblProductKey.TabIndex = 5;
			this.lblProductKey.Text = "Product Key:";
			// 
			// labelProductKey
			// 
			this.labelProductKey.AutoSize = true;
			this.labelProductKey.Location = new System.Drawing.Point(88, 176);
			this.labelProductKey.Name = "labelProductKey";
			this.labelProductKey.Size = new System.Drawing.Size(0, 13);
			this.labelProductKey.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(8, 198);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(105, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "Modules Information:";
			// 
			// grdModulesInfo
			// 
			this.grdModulesInfo.AllowUserToAddRows = false;
			this.grdModulesInfo.AllowUserToDeleteRows = false;
			this.grdModulesInfo.AllowUserToResizeRows = false;
			this.grdModulesInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.grdModulesInfo.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.grdModulesInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.grdModulesInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Name,
            this.Version});
			this.grdModulesInfo.Location = new System.Drawing.Point(8, 215);
			this.grdModulesInfo.MultiSelect = false;
			this.grdModulesInfo.Name = "grdModulesInfo";
			this.grdModulesInfo.ReadOnly = true;
			this.grdModulesInfo.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.grdModulesInfo.RowHeadersWidth = 5;
			this.grdModulesInfo.Size = new System.Drawing.Size(472, 95);
			this.grdModulesInfo.TabIndex = 8;
			// 
			// Name
			// 
			this.Name.HeaderText = "Name";
			this.Name.Name = "Name";
			this.Name.ReadOnly = true;
			this.Name.Width = 290;
			// 
			// Version
			// 
			this.Version.HeaderText = "Version";
			this.Version.Name = "Version";
			this.Version.ReadOnly = true;
			this.Version.Width = 150;
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.Location = new System.Drawing.Point(8, 77);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(103, 13);
			this.lblVersion.TabIndex = 12;
			this.lblVersion.Text = "CommonLook Office";
			// 
			// labelVersion
			// 
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new System.Drawing.Point(12, 156);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(0, 13);
			this.labelVersion.TabIndex = 14;
			// 
			// lblRemainDays
			// 
			this.lblRemainDays.AutoSize = true;
			this.lblRemainDays.Location = new System.Drawing.Point(221, 176);
			this.lblRemainDays.Name = "lblRemainDays";
			this.lblRemainDays.Size = new System.Drawing.Size(88, 13);
			this.lblRemainDays.TabIndex = 7;
			this.lblRemainDays.Text = "Days remaining:  ";
			this.lblRemainDays.Visible = false;
			// 
			// lblClient
			// 
			this.lblClient.AutoSize = true;
			this.lblClient.Location = new System.Drawing.Point(12, 140);
			this.lblClient.Name = "lblClient";
			this.lblClient.Size = new System.Drawing.Size(39, 13);
			this.lblClient.TabIndex = 15;
			this.lblClient.Text = "Client: ";
			this.lblClient.Visible = false;
			// 
			// AboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(500, 415);
			this.Controls.Add(this.lblClient);
			this.Controls.Add(this.lblRemainDays);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.grdModulesInfo);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.labelProductKey);
			this.Controls.Add(this.lblProductKey);
			this.Controls.Add(this.labelLicensedTo);
			this.Controls.Add(this.linkViewLicenseTerms);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.linkPawHome);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.lblYear);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pictureBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name.Name = "AboutForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About CommonLook Office";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdModulesInfo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
