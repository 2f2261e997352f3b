/*
 * Shows an activity log in a maximized, topmost window. The window is filled by a grid with seven
 * text columns: ID, activity name, call count, execution time, first started, last ended and code
 * location. The code here adds no rows, and its Load handler is empty.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;


namespace GarsaNex.PAW.Common
{
    public class ShowActivityLog : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ActivityName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Called;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn FirstStarted;
        private System.Windows.Forms.DataGridViewTextBoxColumn LastEnded;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodeLocation;

        public ShowActivityLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to the Load event in InitializeComponent, so it runs once before the form is first
        /// shown.
        /// </summary>
        private void ShowActivityLog_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, never from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ActivityName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Called = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirstStarted = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LastEnded = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CodeLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ID,
            this.ActivityName,
            this.Called,
            this.ExecutionTime,
            this.FirstStarted,
            this.LastEnded,
            this.CodeLocation});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(1103, 593);
            this.dataGridView1.TabIndex = 0;
            // 
            // ID
            // 
            this.ID.HeaderText = "ID";
            this.ID.Name = "ID";
            this.ID.Width = 50;
            // 
            // ActivityName
            // 
            this.ActivityName.HeaderText = "Activity Name";
            this.ActivityName.Name = "ActivityName";
            this.ActivityName.Width = 300;
            // 
            // Called
            // 
            this.Called.HeaderText = "Called #";
            this.Called.Name = "Called";
            // 
            // ExecutionTime
            // 
            this.ExecutionTime.HeaderText = "Excution Time";
            this.ExecutionTime.Name = "ExecutionTime";
            // 
            // FirstStarted
            // 
            this.FirstStarted.HeaderText = "First Started";
            this.FirstStarted.Name = "FirstStarted";
            this.FirstStarted.Width = 130;
            // 
            // LastEnded
            // 
            this.LastEnded.HeaderText = "Last Ended";
            this.LastEnded.Name = "LastEnded";
            this.LastEnded.Width = 130;
            // 
            // CodeLocation
            // 
            this.CodeLocation.HeaderText = "Code Location";
            this.CodeLocation.Name = "CodeLocation";
            this.CodeLocation.Width = 300;
            // 
            // ShowActivityLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1103, 593);
            this.Controls.Add(this.dataGridView1);
            this.Name = "ShowActivityLog";
            this.Text = " Activity Log";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ShowActivityLog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
