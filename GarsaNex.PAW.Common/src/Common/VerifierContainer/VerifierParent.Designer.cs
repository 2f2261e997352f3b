namespace GarsaNex.PAW.Common.VerifierContainer
{
    partial class VerifierParent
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerifierParent));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("1194.22 1194.22 (2001 Regulations)");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Section 508", new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.lblActive = new System.Windows.Forms.RichTextBox();
            this.lnkInstructions = new System.Windows.Forms.LinkLabel();
            this.tabWorkingArea = new System.Windows.Forms.TabControl();
            this.tabCheckpoints = new System.Windows.Forms.TabPage();
            this.treVerifiers = new System.Windows.Forms.TreeView();
            this.tabCheckpoint = new System.Windows.Forms.TabPage();
            this.lblMessage = new System.Windows.Forms.Label();
            this.tabSetting = new System.Windows.Forms.TabPage();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnGeneratePDF = new System.Windows.Forms.Button();
            this.btnGenerateReport = new System.Windows.Forms.Button();
            this.btnClearVerificationData = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnPreviousTask = new System.Windows.Forms.Button();
            this.btnNextTask = new System.Windows.Forms.Button();
            this.btnPreviousCheckpoint = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btnNextCheckpoint = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tmrDocumentSaved = new System.Windows.Forms.Timer(this.components);
            this.tableLayoutPanel3.SuspendLayout();
            this.tabWorkingArea.SuspendLayout();
            this.tabCheckpoints.SuspendLayout();
            this.tabCheckpoint.SuspendLayout();
            this.tabSetting.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "CL_Suite.bmp");
            this.imageList1.Images.SetKeyName(1, "checkpoints.png");
            this.imageList1.Images.SetKeyName(2, "checkpoint.png");
            this.imageList1.Images.SetKeyName(3, "checkpoint_selected.png");
            this.imageList1.Images.SetKeyName(4, "checkpoint_warning.png");
            this.imageList1.Images.SetKeyName(5, "checkpoint_warning_selected.png");
            this.imageList1.Images.SetKeyName(6, "Settings1.png");
            this.imageList1.Images.SetKeyName(7, "PAW-PDF.png");
            this.imageList1.Images.SetKeyName(8, "Settings1.png");
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoScroll = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.lblActive, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lnkInstructions, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.tabWorkingArea, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 3);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 86.20689F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 13.7931F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(528, 841);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // lblActive
            // 
            this.lblActive.AutoSize = true;
            this.lblActive.BackColor = System.Drawing.SystemColors.Info;
            this.lblActive.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblActive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblActive.Font = new System.Drawing.Font(_treeFontName, 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblActive.Location = new System.Drawing.Point(4, 4);
            this.lblActive.Margin = new System.Windows.Forms.Padding(4);
            this.lblActive.Name = "lblActive";
            this.lblActive.ReadOnly = true;
            this.lblActive.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.lblActive.Size = new System.Drawing.Size(520, 34);
            this.lblActive.TabIndex = 0;
            this.lblActive.Text = "label1";
            // 
            // lnkInstructions
            // 
            this.lnkInstructions.AutoSize = true;
            this.lnkInstructions.BackColor = System.Drawing.SystemColors.Info;
            this.lnkInstructions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lnkInstructions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lnkInstructions.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lnkInstructions.Location = new System.Drawing.Point(4, 42);
            this.lnkInstructions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkInstructions.Name = "lnkInstructions";
            this.lnkInstructions.Size = new System.Drawing.Size(520, 19);
            this.lnkInstructions.TabIndex = 1;
            this.lnkInstructions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInstructions_LinkClicked);
            // 
            // tabWorkingArea
            // 
            this.tabWorkingArea.Controls.Add(this.tabCheckpoints);
            this.tabWorkingArea.Controls.Add(this.tabCheckpoint);
            this.tabWorkingArea.Controls.Add(this.tabSetting);
            this.tabWorkingArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabWorkingArea.ImageList = this.imageList1;
            this.tabWorkingArea.Location = new System.Drawing.Point(0, 61);
            this.tabWorkingArea.Margin = new System.Windows.Forms.Padding(0);
            this.tabWorkingArea.Name = "tabWorkingArea";
            this.tabWorkingArea.SelectedIndex = 0;
            this.tabWorkingArea.Size = new System.Drawing.Size(528, 672);
            this.tabWorkingArea.TabIndex = 2;
            this.tabWorkingArea.Tag = "";
            this.tabWorkingArea.SelectedIndexChanged += new System.EventHandler(this.tabWorkingArea_SelectedIndexChanged);
            this.tabWorkingArea.TabIndexChanged += new System.EventHandler(this.tabWorkingArea_SelectedIndexChanged);
            // 
            // tabCheckpoints
            // 
            this.tabCheckpoints.AccessibleDescription = "Checkpoints Tab";
            this.tabCheckpoints.AccessibleName = "";
            this.tabCheckpoints.Controls.Add(this.treVerifiers);
            this.tabCheckpoints.ImageIndex = 0;
            this.tabCheckpoints.Location = new System.Drawing.Point(4, 25);
            this.tabCheckpoints.Margin = new System.Windows.Forms.Padding(4);
            this.tabCheckpoints.Name = "tabCheckpoints";
            this.tabCheckpoints.Padding = new System.Windows.Forms.Padding(4, 12, 4, 0);
            this.tabCheckpoints.Size = new System.Drawing.Size(520, 643);
            this.tabCheckpoints.TabIndex = 2;
            this.tabCheckpoints.Text = "All Checkpoints";
            this.tabCheckpoints.UseVisualStyleBackColor = true;
            // 
            // treVerifiers
            // 
            this.treVerifiers.BackColor = System.Drawing.SystemColors.Window;
            this.treVerifiers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treVerifiers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treVerifiers.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treVerifiers.HideSelection = false;
            this.treVerifiers.ImageIndex = 0;
            this.treVerifiers.ImageList = this.imageList1;
            this.treVerifiers.Indent = 19;
            this.treVerifiers.Location = new System.Drawing.Point(4, 12);
            this.treVerifiers.Margin = new System.Windows.Forms.Padding(4);
            this.treVerifiers.Name = "treVerifiers";
            treeNode1.ImageIndex = 14;
            treeNode1.Name = "Verifiers";
            treeNode1.Text = "1194.22 1194.22 (2001 Regulations)";
            treeNode2.ImageKey = "AddressBookBlue.png";
            treeNode2.Name = "Section508";
            treeNode2.SelectedImageIndex = 0;
            treeNode2.Text = "Section 508";
            treeNode2.ToolTipText = "Section 508 Standard";
            this.treVerifiers.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
            this.treVerifiers.SelectedImageIndex = 0;
            this.treVerifiers.ShowNodeToolTips = true;
            this.treVerifiers.Size = new System.Drawing.Size(512, 631);
            this.treVerifiers.StateImageList = this.imageList1;
            this.treVerifiers.TabIndex = 3;
            this.treVerifiers.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treVerifiers_DrawNode);
            this.treVerifiers.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treVerifiers_BeforeSelect);
            this.treVerifiers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treVerifiers_AfterSelect);
            this.treVerifiers.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treVerifiers_MouseDoubleClick);
            // 
            // tabCheckpoint
            // 
            this.tabCheckpoint.AccessibleDescription = "Current Checkpoint Tab";
            this.tabCheckpoint.AccessibleName = "";
            this.tabCheckpoint.Controls.Add(this.lblMessage);
            this.tabCheckpoint.ImageIndex = 2;
            this.tabCheckpoint.Location = new System.Drawing.Point(4, 25);
            this.tabCheckpoint.Margin = new System.Windows.Forms.Padding(0);
            this.tabCheckpoint.Name = "tabCheckpoint";
            this.tabCheckpoint.Size = new System.Drawing.Size(520, 643);
            this.tabCheckpoint.TabIndex = 0;
            this.tabCheckpoint.Text = "Current Checkpoint";
            this.tabCheckpoint.UseVisualStyleBackColor = true;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(520, 643);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblMessage.Visible = false;
            // 
            // tabSetting
            // 
            this.tabSetting.AccessibleDescription = "Preferences Tab";
            this.tabSetting.AccessibleName = "";
            this.tabSetting.Controls.Add(this.propertyGrid);
            this.tabSetting.ImageIndex = 8;
            this.tabSetting.Location = new System.Drawing.Point(4, 25);
            this.tabSetting.Margin = new System.Windows.Forms.Padding(4);
            this.tabSetting.Name = "tabSetting";
            this.tabSetting.Padding = new System.Windows.Forms.Padding(4);
            this.tabSetting.Size = new System.Drawing.Size(520, 643);
            this.tabSetting.TabIndex = 1;
            this.tabSetting.Text = "Checkpoint Preferences";
            this.tabSetting.UseVisualStyleBackColor = true;
            // 
            // propertyGrid
            // 
            this.propertyGrid.BackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.Location = new System.Drawing.Point(4, 4);
            this.propertyGrid.Margin = new System.Windows.Forms.Padding(4);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(512, 635);
            this.propertyGrid.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.AutoScroll = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 733);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(528, 108);
            this.flowLayoutPanel2.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(488, 90);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.btnGeneratePDF);
            this.flowLayoutPanel1.Controls.Add(this.btnGenerateReport);
            this.flowLayoutPanel1.Controls.Add(this.btnClearVerificationData);
            this.flowLayoutPanel1.Controls.Add(this.button1);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 45);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(488, 45);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // btnGeneratePDF
            // 
            this.btnGeneratePDF.AccessibleDescription = "Generate PDF";
            this.btnGeneratePDF.AutoSize = true;
            this.btnGeneratePDF.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnGeneratePDF.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnGeneratePDF.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGeneratePDF.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnGeneratePDF.ImageList = this.imageList1;
            this.btnGeneratePDF.Location = new System.Drawing.Point(4, 4);
            this.btnGeneratePDF.Margin = new System.Windows.Forms.Padding(4);
            this.btnGeneratePDF.Name = "btnGeneratePDF";
            this.btnGeneratePDF.Size = new System.Drawing.Size(119, 29);
            this.btnGeneratePDF.TabIndex = 1;
            this.btnGeneratePDF.Text = "  Generate PDF";
            this.btnGeneratePDF.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnGeneratePDF, "Generate PDF");
            this.btnGeneratePDF.UseVisualStyleBackColor = false;
            this.btnGeneratePDF.Click += new System.EventHandler(this.btnGeneratePDF_Click);
            // 
            // btnGenerateReport
            // 
            this.btnGenerateReport.AccessibleDescription = "Generate Report";
            this.btnGenerateReport.AutoSize = true;
            this.btnGenerateReport.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnGenerateReport.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnGenerateReport.Enabled = false;
            this.btnGenerateReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGenerateReport.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnGenerateReport.ImageList = this.imageList1;
            this.btnGenerateReport.Location = new System.Drawing.Point(131, 4);
            this.btnGenerateReport.Margin = new System.Windows.Forms.Padding(4);
            this.btnGenerateReport.Name = "btnGenerateReport";
            this.btnGenerateReport.Size = new System.Drawing.Size(135, 29);
            this.btnGenerateReport.TabIndex = 3;
            this.btnGenerateReport.Text = "  Generate Report";
            this.btnGenerateReport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnGenerateReport, "Generate Report");
            this.btnGenerateReport.UseVisualStyleBackColor = false;
            this.btnGenerateReport.Click += new System.EventHandler(this.btnGenerateReport_Click);
            // 
            // btnClearVerificationData
            // 
            this.btnClearVerificationData.AccessibleDescription = "Generate PDF";
            this.btnClearVerificationData.AutoSize = true;
            this.btnClearVerificationData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClearVerificationData.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnClearVerificationData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearVerificationData.ImageList = this.imageList1;
            this.btnClearVerificationData.Location = new System.Drawing.Point(274, 4);
            this.btnClearVerificationData.Margin = new System.Windows.Forms.Padding(4);
            this.btnClearVerificationData.Name = "btnClearVerificationData";
            this.btnClearVerificationData.Size = new System.Drawing.Size(127, 29);
            this.btnClearVerificationData.TabIndex = 2;
            this.btnClearVerificationData.Text = "Clear Verification";
            this.toolTip1.SetToolTip(this.btnClearVerificationData, "Clear Verification");
            this.btnClearVerificationData.UseVisualStyleBackColor = false;
            this.btnClearVerificationData.Visible = false;
            this.btnClearVerificationData.Click += new System.EventHandler(this.btnClearVerificationData_Click);
            // 
            // button1
            // 
            this.button1.AccessibleDescription = "Next Task";
            this.button1.AccessibleName = "Next Task";
            this.button1.AutoSize = true;
            this.button1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(409, 4);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(46, 37);
            this.button1.TabIndex = 4;
            this.button1.Tag = "";
            this.button1.Text = ">";
            this.toolTip1.SetToolTip(this.button1, "Next Task");
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 7;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnPreviousTask, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnNextTask, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnPreviousCheckpoint, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnNextCheckpoint, 6, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(488, 45);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(58, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.label2.Size = new System.Drawing.Size(100, 45);
            this.label2.TabIndex = 1;
            this.label2.Text = "Task";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnPreviousTask
            // 
            this.btnPreviousTask.AccessibleDescription = "Previous Task";
            this.btnPreviousTask.AccessibleName = "Previous Task";
            this.btnPreviousTask.AutoSize = true;
            this.btnPreviousTask.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnPreviousTask.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPreviousTask.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPreviousTask.Location = new System.Drawing.Point(4, 4);
            this.btnPreviousTask.Margin = new System.Windows.Forms.Padding(4);
            this.btnPreviousTask.Name = "btnPreviousTask";
            this.btnPreviousTask.Size = new System.Drawing.Size(46, 37);
            this.btnPreviousTask.TabIndex = 0;
            this.btnPreviousTask.Tag = "";
            this.btnPreviousTask.Text = "<";
            this.toolTip1.SetToolTip(this.btnPreviousTask, "Previous Task");
            this.btnPreviousTask.UseVisualStyleBackColor = false;
            this.btnPreviousTask.Click += new System.EventHandler(this.btnPreviousTask_Click);
            // 
            // btnNextTask
            // 
            this.btnNextTask.AccessibleDescription = "Next Task";
            this.btnNextTask.AccessibleName = "Next Task";
            this.btnNextTask.AutoSize = true;
            this.btnNextTask.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnNextTask.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNextTask.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNextTask.Location = new System.Drawing.Point(166, 4);
            this.btnNextTask.Margin = new System.Windows.Forms.Padding(4);
            this.btnNextTask.Name = "btnNextTask";
            this.btnNextTask.Size = new System.Drawing.Size(46, 37);
            this.btnNextTask.TabIndex = 2;
            this.btnNextTask.Tag = "";
            this.btnNextTask.Text = ">";
            this.toolTip1.SetToolTip(this.btnNextTask, "Next Task");
            this.btnNextTask.UseVisualStyleBackColor = false;
            this.btnNextTask.Click += new System.EventHandler(this.btnNextTask_Click);
            // 
            // btnPreviousCheckpoint
            // 
            this.btnPreviousCheckpoint.AccessibleDescription = "Previous Applicable Checkpoint";
            this.btnPreviousCheckpoint.AccessibleName = "Previous Applicable Checkpoint";
            this.btnPreviousCheckpoint.AutoSize = true;
            this.btnPreviousCheckpoint.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnPreviousCheckpoint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPreviousCheckpoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPreviousCheckpoint.Location = new System.Drawing.Point(274, 4);
            this.btnPreviousCheckpoint.Margin = new System.Windows.Forms.Padding(4);
            this.btnPreviousCheckpoint.Name = "btnPreviousCheckpoint";
            this.btnPreviousCheckpoint.Size = new System.Drawing.Size(46, 37);
            this.btnPreviousCheckpoint.TabIndex = 3;
            this.btnPreviousCheckpoint.Tag = "";
            this.btnPreviousCheckpoint.Text = "<<";
            this.toolTip1.SetToolTip(this.btnPreviousCheckpoint, "Previous Applicable Checkpoint");
            this.btnPreviousCheckpoint.UseVisualStyleBackColor = false;
            this.btnPreviousCheckpoint.Click += new System.EventHandler(this.btnPreviousCheckpoint_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(328, 0);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.label3.Size = new System.Drawing.Size(100, 45);
            this.label3.TabIndex = 4;
            this.label3.Text = "Applicable Checkpoint";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnNextCheckpoint
            // 
            this.btnNextCheckpoint.AccessibleDescription = "Next Applicable Checkpoint";
            this.btnNextCheckpoint.AccessibleName = "Next Applicable Checkpoint";
            this.btnNextCheckpoint.AutoSize = true;
            this.btnNextCheckpoint.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnNextCheckpoint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNextCheckpoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNextCheckpoint.Location = new System.Drawing.Point(436, 4);
            this.btnNextCheckpoint.Margin = new System.Windows.Forms.Padding(4);
            this.btnNextCheckpoint.Name = "btnNextCheckpoint";
            this.btnNextCheckpoint.Size = new System.Drawing.Size(48, 37);
            this.btnNextCheckpoint.TabIndex = 5;
            this.btnNextCheckpoint.Tag = "";
            this.btnNextCheckpoint.Text = ">>";
            this.toolTip1.SetToolTip(this.btnNextCheckpoint, "Next Applicable Checkpoint");
            this.btnNextCheckpoint.UseVisualStyleBackColor = false;
            this.btnNextCheckpoint.Click += new System.EventHandler(this.btnNextCheckpoint_Click);
            // 
            // tmrDocumentSaved
            // 
            this.tmrDocumentSaved.Enabled = true;
            this.tmrDocumentSaved.Interval = 1000;
            this.tmrDocumentSaved.Tick += new System.EventHandler(this.tmrSave_Tick);
            // 
            // VerifierParent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel3);
            this.Enabled = false;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "VerifierParent";
            this.Size = new System.Drawing.Size(528, 841);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tabWorkingArea.ResumeLayout(false);
            this.tabCheckpoints.ResumeLayout(false);
            this.tabCheckpoint.ResumeLayout(false);
            this.tabSetting.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.LinkLabel lnkInstructions;
        private System.Windows.Forms.RichTextBox lblActive;
        private System.Windows.Forms.TabControl tabWorkingArea;
        private System.Windows.Forms.TabPage tabCheckpoints;
        private System.Windows.Forms.TreeView treVerifiers;
        private System.Windows.Forms.TabPage tabCheckpoint;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TabPage tabSetting;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnGeneratePDF;
        public System.Windows.Forms.Button btnGenerateReport;
        private System.Windows.Forms.Button btnClearVerificationData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnPreviousTask;
        private System.Windows.Forms.Button btnNextTask;
        private System.Windows.Forms.Button btnPreviousCheckpoint;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnNextCheckpoint;
        private System.Windows.Forms.Timer tmrDocumentSaved;
        private System.Windows.Forms.Button button1;
    }
}
