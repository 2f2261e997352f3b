using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// A checkpoint's form. The verification panel hosts it in its working tab (SetWorkingArea), keeps
    /// its record (a Checkpoint element of the document's .dc.xml) in xCheckPoint and walks its tasks
    /// through NextTask/PreviousTask. Settings is the grid object of the panel's preferences tab.
    /// </summary>
    public abstract class VerifierBase : Form, IVerifier
    {
        public delegate void StatusListener(float progress, int maximum, string message);
        public delegate void BusyListener(bool busy);

        /// <summary>LicenseKeyTypes code of the running licence, -1 when none.</summary>
        public static int LicenseType = -1;

        protected VerifierInformation verifierInfo;
        protected XmlDocManager dataCach;
        protected string _originalUUID;
        protected bool _exist;
        protected ListBox lstData;
        private Label messageLabel;
        private Control savedFocus;
        private event EventHandler setFocusListeners;

        public XmlElement xCheckPoint;
        public bool Resetting;
        public PropertyTable Settings;

        public VerifierBase()
        {
            Settings = new PropertyTable();
            Settings.GetValue += GetSettingValue;
            Settings.SetValue += SetSettingValue;
            LoadSetting();
        }

        /// <summary>Builds the shared parts: the task list placeholder and the (hidden) message line.</summary>
        protected void InitializeComponent()
        {
            lstData = new ListBox();
            messageLabel = new Label
            {
                Name = "messageLabel",
                Dock = DockStyle.Top,
                AutoSize = false,
                Height = 40,
                Visible = false,
                TextAlign = ContentAlignment.MiddleLeft
            };
            Controls.Add(messageLabel);
        }

        #region IVerifier
        public VerifierInformation VerifierInfo
        {
            get { return verifierInfo; }
            set { verifierInfo = value; }
        }

        public string FilesLocation { get; set; }
        public VerifierContainer.VerifierParent VerifierParent { get; set; }
        public virtual bool IsExist { get { return _exist; } }
        public object SettingObject { get { return Settings; } }
        public virtual bool IsApplicable { get { return true; } }
        public virtual bool CanDeactivate { get { return true; } }
        public virtual bool CanAffectOtherVerifier { get { return false; } }
        public virtual VerifierBrowseMode BrowseMode { get; set; }

        /// <summary>
        /// Finds this checkpoint's record (Checkpoint element named after the verifier) in the
        /// verification data, adding it when missing; IsExist tells whether it was there already.
        /// </summary>
        public virtual void Initialize(XmlDocManager verificationData)
        {
            dataCach = verificationData;
            XmlElement root = verificationData.DocumentElement;
            xCheckPoint = null;
            foreach (XmlNode node in root.SelectNodes("Checkpoint"))
            {
                if (node.GetXMLAttributeValue(enMetaTags.Name) == verifierInfo.Name)
                {
                    xCheckPoint = (XmlElement)node;
                    break;
                }
            }
            _exist = xCheckPoint != null;
            if (xCheckPoint == null)
            {
                xCheckPoint = (XmlElement)verificationData.CreateElement("Checkpoint");
                xCheckPoint.SetXMLAttributeValue(enMetaTags.Name, verifierInfo.Name);
                root.AppendChild(xCheckPoint);
            }
        }

        /// <summary>Shows the form inside the panel's working area.</summary>
        public void SetWorkingArea(Control workingArea)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            if (Parent != workingArea)
                workingArea.Controls.Add(this);
            BringToFront();
            Show();
        }

        public virtual bool Activate(bool reloadData)
        {
            Visible = true;
            if (reloadData)
                LoadData();
            return IsApplicable;
        }

        public new virtual bool Deactivate()
        {
            if (!CanDeactivate)
                return false;
            Visible = false;
            return true;
        }

        public virtual bool NextTask()
        {
            if (lstData == null || CurrentTaskNo >= lstData.Items.Count - 1)
                return false;
            CurrentTaskNo++;
            SelectCurrentTask();
            return true;
        }

        public virtual bool PreviousTask()
        {
            if (lstData == null || CurrentTaskNo <= 0)
                return false;
            CurrentTaskNo--;
            SelectCurrentTask();
            return true;
        }
        #endregion

        #region Tasks and settings
        public int CurrentTaskNo { get; set; }

        public void ResetTaskCounter()
        {
            CurrentTaskNo = 0;
        }

        /// <summary>Selects the list entry of the current task (clamped to the list).</summary>
        protected virtual void SelectCurrentTask()
        {
            if (lstData == null)
                return;
            if (CurrentTaskNo >= lstData.Items.Count)
                CurrentTaskNo = lstData.Items.Count - 1;
            if (CurrentTaskNo < 0)
                CurrentTaskNo = 0;
            if (lstData.Items.Count > 0)
                lstData.SelectedIndex = CurrentTaskNo;
        }

        public virtual void LoadData() { }
        public virtual void LoadSetting() { }
        protected virtual void GetSettingValue(object sender, PropertySpecEventArgs e) { }
        protected virtual void SetSettingValue(object sender, PropertySpecEventArgs e) { }
        #endregion

        #region Message and focus
        public void ShowMessage(string message)
        {
            if (messageLabel == null)
                return;
            messageLabel.Text = message;
            messageLabel.Visible = true;
            messageLabel.SendToBack();
        }

        public void HideMessage()
        {
            if (messageLabel != null)
                messageLabel.Visible = false;
        }

        public void AddSetFocusListener(EventHandler listener)
        {
            setFocusListeners += listener;
        }

        /// <summary>Remembers the focused control (before the document takes focus away).</summary>
        public void SaveFocus()
        {
            Control control = this;
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                control = ((ContainerControl)control).ActiveControl;
            savedFocus = control == this ? null : control;
        }

        /// <summary>Gives focus back to the saved control, else lets the panel pick (SetFocus listeners).</summary>
        public void RestoreFocus()
        {
            if (savedFocus != null && !savedFocus.IsDisposed && savedFocus.CanFocus)
                savedFocus.Focus();
            else
                setFocusListeners?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
