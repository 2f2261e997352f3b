/*
 * Runs a list of TaskInfo items one after another, each either inline on the UI thread or on a new
 * thread when UseThreads is set, and shows their progress. Tasks are added with AddTask before the
 * form loads, and OnLoad starts the first one. The public SetTaskCaption, StepTo, Abort and End
 * methods marshal onto the UI thread with Invoke, and End either starts the next task or closes
 * the form. The ManualResetEvent abortEvent is the shared stop signal: Cancel, Abort and the end
 * of the run set it, IsAborting polls it, and OnClosing refuses to close until it is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;


namespace GarsaNex.PAW.Common
{
	public class ProgressDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Delegate types for Control.Invoke, so that calls from a task thread run the matching
		/// private method on the UI thread.
		/// </summary>
		public delegate void SetTaskCaptionInvoker(string text);
		public delegate void StepToInvoker(int val);
		public delegate void SetItemCheckedCallback(int taskNo,bool flag );
		public delegate void SetAbort();

		private System.Windows.Forms.CheckedListBox TasksListBox;
		private System.Windows.Forms.ProgressBar OverAllProgressBar;
		private System.Windows.Forms.ProgressBar CurrentTaskProgressBar;
		public System.Windows.Forms.Label OverAllProgressLabel;
		public System.Windows.Forms.Label CurrentTaksProgressLabel;
		public System.Windows.Forms.Button CancelButton;
		public System.Windows.Forms.Label TasksListLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// StartNextTask reads this for each task, so set it before the form loads for it to affect
		/// the first task.
		/// </summary>
		private bool _UseThreads;
		public bool UseThreads
		{
			get { return _UseThreads; }
			set { _UseThreads = value; }
		}

		private System.Threading.ManualResetEvent	initEvent	= new System.Threading.ManualResetEvent(false);
		private System.Threading.ManualResetEvent	abortEvent	= new System.Threading.ManualResetEvent(false);
		
		/// <summary>
		/// Index of the running task in TasksListBox; only DoEnd advances it.
		/// </summary>
		private int CurrentTaskNo = 0;

		private string m_Caption = null;

		/// <summary>
		/// Set to true only when End is reached for the last task with no abort pending.
		/// </summary>
		public bool IsCompleted = false;

		public ProgressDialog(string caption)
		{
			m_Caption = caption;
			InitializeComponent();
			
			pictureBox1.Image = new Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Common.Resources.PAW-PDF.png"));
			this.Icon = new Icon(ResourceManager.GetResource("GarsaNex.PAW.Common.Resources.Webster.ico"));
		}

		public void AddTask (TaskInfo ti)
		{
			// Tasks are stored in the checked list itself, so the list order is the run order.
			TasksListBox.Items.Add(ti);
		}

		private void StartNextTask()
		{
			if (IsAborting)
			{
				Close();
				return;
			}
			this.Update();
			this.BringToFront();

			// This is also the path taken when the list is empty. The abort signal is set first so
			// that OnClosing accepts the close.
			if (CurrentTaskNo == TasksListBox.Items.Count)
			{
				AbortWork();
				Close();
				return;
			}

			TaskInfo ti = this.TasksListBox.Items[CurrentTaskNo] as TaskInfo;
			TasksListBox.SetSelected(CurrentTaskNo,true);
			CurrentTaskProgressBar.Maximum = 100;
			CurrentTaskProgressBar.Minimum = 0;
			CurrentTaksProgressLabel.Text =ti.Name;

			//turn of thread

			if (_UseThreads)
			{
				// Threaded mode returns at once. Inline mode runs the whole task, and any End call
				// it makes, inside this call.
				Thread T = new Thread(StartTask);
				T.Start();
			}
			else
				StartTask();

			if (this.Visible == true)
			{
				this.BringToFront();
			}
		}

		private void SetItemChecked(int taskNo,bool flag )
		{
			TasksListBox.SetItemChecked(taskNo,flag);
		}

		private void StartTask()
		{
			// Clears the stop signal before the task runs; StartNextTask has already returned if
			// it was set.
			abortEvent.Reset();

			TaskInfo ti = this.TasksListBox.Items[CurrentTaskNo] as TaskInfo;
			// This goes through Invoke because, in threaded mode, this method runs off the UI
			// thread.
			this.TasksListBox.Invoke(new SetItemCheckedCallback(this.SetItemChecked),new object[] {  CurrentTaskNo,true});
			ti.EXE.Invoke(ti.PD);

		}

		public void SetTaskCaption( string text)
		{			
			this.Invoke(new SetTaskCaptionInvoker(this.DoSetTaskCaption),new object[] {text} );
			this.BringToFront();
		}

		public void Abort()
		{
			this.Invoke(new SetAbort(this.DoAbort));
			this.BringToFront();
		}

		public void StepTo(int val)
		{
			if (val > 100)
			{
				val = 100;
			}

			// Pumps pending messages on the calling thread, which keeps the window repainting
			// while a task runs inline.
			System.Windows.Forms.Application.DoEvents();
			this.Invoke(new StepToInvoker(this.DoStepTo), new object[] { val });

            this.BringToFront();
		}

		public bool IsAborting
		{
			// The zero timeout makes this a non-blocking poll.
			get { return abortEvent.WaitOne(0,false);}
		}

		public void End()
		{
			this.Invoke(new MethodInvoker(DoEnd));
		}

		private void DoAbort()
		{
			AbortWork();
		}

		private void DoSetTaskCaption(string text)
		{
            
			CurrentTaksProgressLabel.Text = text;
			CurrentTaksProgressLabel.Size = new Size(this.Width,13);
		
		}

		private void DoStepTo(int val)
		{
            
			CurrentTaskProgressBar.Value = val; 
			float taskNumber = CurrentTaskNo;
			float noOfTasks = TasksListBox.Items.Count;
			float percent = val;

			// The task's percent is added to the share of finished tasks. For example, with 4
			// tasks, CurrentTaskNo 1 and val 50: 25 + 12.5 = 37.5, which is cast to 37.
			OverAllProgressBar.Value = (int)( (taskNumber/noOfTasks  )*100 +((percent*1.0f)/noOfTasks));
            
		}

		private void DoEnd()
		{
			// Stops on a pending abort, or after the last index; IsCompleted is set only in the
			// second case.
			if (IsAborting || CurrentTaskNo == TasksListBox.Items.Count -1)
			{				
				if(!IsAborting)
				{
					IsCompleted = true;	
				}
				AbortWork();
				Close();
				return;
			}
			CurrentTaskNo++;
			// In inline mode, the next task starts before this End call returns, so tasks nest on
			// the stack.
			StartNextTask();
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// base.OnLoad raises Load, so ProgressDialog_Load sets the status text before the
				// first task starts.
				base.OnLoad(e);
				ControlBox = false;

				initEvent.Set();
				this.Text = this.m_Caption;

				OverAllProgressBar.Minimum = 0;
				OverAllProgressBar.Maximum = 100;
				StartNextTask();

			}
			catch(AbortingException)
			{
				AbortWork();
				Close();
			}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// A close request with no abort pending only raises the abort signal and is cancelled.
			// Closes made after AbortWork pass through.
			if(!IsAborting)
			{
				AbortWork();
				e.Cancel = true;
				return;
			}
			base.OnClosing (e);
		}

		private void AbortWork()
		{
			
			abortEvent.Set();
			
		}

		private System.Windows.Forms.Label lblStatus;

        private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// This only raises the stop signal. The form closes later, when DoEnd or StartNextTask
			// sees IsAborting.
			lblStatus.Text = "Canceling, Please Wait...";
			CancelButton.Enabled = false;
			AbortWork();
		}

		private void ProgressDialog_Load(object sender, System.EventArgs e)
		{
			this.Update();
			lblStatus.Text = "Working...";
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.TasksListBox = new System.Windows.Forms.CheckedListBox();
			this.OverAllProgressLabel = new System.Windows.Forms.Label();
			this.OverAllProgressBar = new System.Windows.Forms.ProgressBar();
			this.CurrentTaksProgressLabel = new System.Windows.Forms.Label();
			this.CancelButton = new System.Windows.Forms.Button();
			this.CurrentTaskProgressBar = new System.Windows.Forms.ProgressBar();
			this.TasksListLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// TasksListBox
			// 
			this.TasksListBox.AccessibleDescription = "Tasks List";
			this.TasksListBox.BackColor = System.Drawing.SystemColors.Control;
			this.TasksListBox.Enabled = false;
			this.TasksListBox.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.TasksListBox.FormattingEnabled = true;
			this.TasksListBox.Location = new System.Drawing.Point(184, 25);
			this.TasksListBox.Name = "TasksListBox";
			this.TasksListBox.Size = new System.Drawing.Size(363, 64);
			this.TasksListBox.TabIndex = 0;
			this.TasksListBox.UseTabStops = false;
			// 
			// OverAllProgressLabel
			// 
			this.OverAllProgressLabel.AutoSize = true;
			this.OverAllProgressLabel.Location = new System.Drawing.Point(181, 141);
			this.OverAllProgressLabel.Name = "OverAllProgressLabel";
			this.OverAllProgressLabel.Size = new System.Drawing.Size(87, 13);
			this.OverAllProgressLabel.TabIndex = 1;
			this.OverAllProgressLabel.Text = "Overall Progress:";
			// 
			// OverAllProgressBar
			// 
			this.OverAllProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.OverAllProgressBar.Location = new System.Drawing.Point(184, 157);
			this.OverAllProgressBar.Name = "OverAllProgressBar";
			this.OverAllProgressBar.Size = new System.Drawing.Size(363, 10);
			this.OverAllProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.OverAllProgressBar.TabIndex = 2;
			// 
			// CurrentTaksProgressLabel
			// 
			this.CurrentTaksProgressLabel.Location = new System.Drawing.Point(181, 106);
			this.CurrentTaksProgressLabel.Name = "CurrentTaksProgressLabel";
			this.CurrentTaksProgressLabel.Size = new System.Drawing.Size(230, 13);
			this.CurrentTaksProgressLabel.TabIndex = 1;
			this.CurrentTaksProgressLabel.Text = "Current Task Progress:";
			// 
			// CancelButton
			// 
			this.CancelButton.Location = new System.Drawing.Point(472, 193);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(75, 23);
			this.CancelButton.TabIndex = 3;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// CurrentTaskProgressBar
			// 
			this.CurrentTaskProgressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.CurrentTaskProgressBar.Location = new System.Drawing.Point(184, 123);
			this.CurrentTaskProgressBar.Name = "CurrentTaskProgressBar";
			this.CurrentTaskProgressBar.Size = new System.Drawing.Size(363, 10);
			this.CurrentTaskProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.CurrentTaskProgressBar.TabIndex = 2;
			// 
			// TasksListLabel
			// 
			this.TasksListLabel.AutoSize = true;
			this.TasksListLabel.Location = new System.Drawing.Point(181, 9);
			this.TasksListLabel.Name = "TasksListLabel";
			this.TasksListLabel.Size = new System.Drawing.Size(39, 13);
			this.TasksListLabel.TabIndex = 4;
			this.TasksListLabel.Text = "Tasks:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(12, 9);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(151, 163);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblStatus.Location = new System.Drawing.Point(9, 198);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(0, 13);
			this.lblStatus.TabIndex = 6;
			// 
			// ProgressDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(547, 216);
			this.ControlBox = false;
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.TasksListLabel);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.CurrentTaskProgressBar);
			this.Controls.Add(this.OverAllProgressBar);
			this.Controls.Add(this.CurrentTaksProgressLabel);
			this.Controls.Add(this.OverAllProgressLabel);
			this.Controls.Add(this.TasksListBox);
			this.Cursor = System.Windows.Forms.Cursors.AppStarting;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Progress Dialog";
			this.Load += new System.EventHandler(this.ProgressDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
