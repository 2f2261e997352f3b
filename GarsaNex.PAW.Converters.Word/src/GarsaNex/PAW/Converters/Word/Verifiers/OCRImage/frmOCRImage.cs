/*
 * Lists the document's pictures that have no alternative text and, when one is selected, runs
 * Tesseract OCR on a clipboard copy of it, then stores any text it recognizes as that picture's
 * alternative text and meta attributes. The constructor finds out whether Word runs as a 32-bit
 * process on 64-bit Windows, which picks Program Files or Program Files (x86) as the root for the
 * tessdata folder. _updatingImageListView mutes the selection handler while the list is rebuilt or
 * an entry is replaced. NextTask marks the current picture approved before it moves on. BrowseMode
 * is kept in the user settings.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using Tesseract;
using Application = System.Windows.Application;
using IDataObject = System.Windows.Forms.IDataObject;
using Point = System.Drawing.Point;
using System.Diagnostics;

namespace GarsaNex.PAW.Converters.Word.Verifiers.OCRImage
{
  [Plugin(PluginType.Verifier)]
  public partial class frmOCRImage : VerifierBase
  {
    /// <summary>
    /// True when Word runs under WOW64, so the data folder is looked up under Program Files (x86).
    /// </summary>
    private bool _is32process = false;
    /// <summary>
    /// While true, the selection handler returns at once, so clearing or reinserting entries does
    /// not start OCR.
    /// </summary>
    private bool _updatingImageListView = false;

    public frmOCRImage()
      : base()
    {
      base.InitializeComponent();
      InitializeComponent();
      GetWindowsEnmulator();
      // Keeps the converter's FileUpdatedUUID as it was when the form was created.
      _originalUUID = WordConverter.FileUpdatedUUID;
    }

    /// <summary>
    /// Check if process was started as 32 bit version on 64 bit machine. We need to know this because 
    /// then we need different path to the Office folder (Program files (x86))
    /// </summary>
    private void GetWindowsEnmulator()
    {
      _is32process = false;
      try
      {
        using (Process proc = Process.GetCurrentProcess())
        {
          //It can be 64- or 32-bit Word.
          string procName = proc.ProcessName.ToLower();
          // When this process is Word itself, it alone decides the flag; on a 32-bit OS the flag
          // stays false.
          if (procName == ProgramName.WORDPROCESS.ToString() || procName == ProgramName.WORDPROCESSWIN32.ToString())
          {
            if (Environment.Is64BitOperatingSystem)
              _is32process = IsWin64Emulator(proc);
            return;
          }
        }
      }
      catch (Exception exc)
      {
        // If the process check throws, the flag falls back to this process's own bitness: a 32-bit
        // process on a 64-bit OS.
        _is32process = !Environment.Is64BitProcess && Environment.Is64BitOperatingSystem;
        return;
      }

      // Reached only when the current process is not Word; the first matching
      // process found decides the flag.
      foreach (Process procween in Process.GetProcesses())
      {
        string name = procween.ProcessName;
        // Process names are compared in lower case against the two Word process names.
        if (name.ToLower() == ProgramName.WORDPROCESS.ToString() || name.ToLower() == ProgramName.WORDPROCESSWIN32.ToString())
        {
          bool b64 = Environment.Is64BitOperatingSystem;
          if (b64)
          {
            try
            {
              _is32process = IsWin64Emulator(procween);
            }
            catch (Exception exc)
            { }
          }
          break;
        }
      }
    }


    private void ImagesListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // In screen reader mode No, selection changes do nothing, so no OCR runs.
      if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No) return;
      if (_updatingImageListView) return;
      try
      {
        txtAltText.Text = string.Empty;
        string officeFolder = String.Empty;
        // The data root is built as, for example, "C:\Program Files" plus a trailing backslash
        // plus the vendor subfolder; SetImageAltText appends "\tessdata" to it.
        if (!_is32process) officeFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
        else officeFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86);
        //Make sure it ends with '\'
        if (!officeFolder.EndsWith(@"\")) officeFolder += @"\";
        officeFolder = officeFolder + @"GarsaNex Technologies\CommonLook Office";
        SaveFocus();
        // Any exception here, including a null selected item, is logged, and focus is still
        // restored in the finally block.
        ShapeInfo si = ImagesListBox.SelectedItem as ShapeInfo;
        si.Select();
        SetImageAltText(si, officeFolder);
        CurrentTaskNo = ImagesListBox.SelectedIndex;
      }
      catch (Exception exc)
      {
        ErrorLogger.LogException(exc);
      }
      finally
      {
        RestoreFocus();
      }
    }

    /// <summary>
    /// Turns on the approved meta attribute if it is not already on and returns true either way; on
    /// an exception it logs, reloads the list and returns false.
    /// </summary>
    private bool ValidateItem(ShapeInfo si)
    {
      try
      {
        if (si.shape.IsMetaAttOn(enMetaTags.approved))
        {
          return true;
        }
        si.shape.SetMetaAttOn(enMetaTags.approved);
        return true;

      }
      catch (Exception exc)
      {
        ErrorLogger.LogException(exc);
        LoadData();
      }
      return false;
    }

    private bool ValidateAll()
    {
      // Stops at the first item that fails to validate.
      for (int cnt = 0; cnt < lstData.Items.Count; cnt++)
      {
        if (!ValidateItem(lstData.Items[cnt] as ShapeInfo)) return false;
      }
      return true;
    }

    /// <summary>Lists the document's pictures that have no alternative text.</summary>
    public override void LoadData()
    {
      // lstData is pointed at this list before it is filled; a picture is listed only when its
      // alternative text is null, empty or counted empty by StringUtility.
      lstData = ImagesListBox;
      _updatingImageListView = true;
      ImagesListBox.Items.Clear();
      foreach (ShapeInfo si in ShapeInfo.GetImages(ImagesListBox))
        if (string.IsNullOrEmpty(si.AlternativeText) || StringUtility.IsStringEmpty(si.AlternativeText))
          si.listIndex = ImagesListBox.Items.Add(si);
      _updatingImageListView = false;
    }

    /// <summary>
    /// reloadData is ignored; in OnlyIfApplicable mode IsApplicable reloads the list itself.
    /// </summary>
    public override bool Activate(bool reloadData)
    {
      Visible = true;
      return IsApplicable;
    }

    public override bool IsApplicable
    {
      get
      {
        if (WordConverter.WWin == null)
          return false;
        else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
          return true;
        else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
          return false;
        else
        {
          // Only-If-Applicable --> Load data and check if there is error
          LoadData();
          // Stops only when at least one picture is listed as lacking alternative text.
          return (lstData != null && lstData.Items.Count > 0);
        }
      }
    }

    private bool IsWin64Emulator(Process process)
    {
      bool retVal;

      // Versions below 5.1 return false without making the native call.
      if ((Environment.OSVersion.Version.Major > 5)
          || ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1)))
      {
        // True only when the call succeeds and reports that the process runs under WOW64.
        return NativeMethods.IsWow64Process(process.Handle, out retVal) && retVal;
      }

      return false; // not on 64-bit Windows Emulator
    }

    private void SetImageAltText(ShapeInfo shpi, string officeFolder)
    {
      int width = 0, height = 0;

      // Width and height come from a floating Shape or an InlineShape; any other type leaves both
      // at 0.
      if (shpi.shape is Microsoft.Office.Interop.Word.Shape)
      {
        Microsoft.Office.Interop.Word.Shape shape = (Microsoft.Office.Interop.Word.Shape)shpi.shape;
        width = Convert.ToInt32(shape.Width);
        height = Convert.ToInt32(shape.Height);
      }
      else if (shpi.shape is Microsoft.Office.Interop.Word.InlineShape)
      {
        Microsoft.Office.Interop.Word.InlineShape shape = (Microsoft.Office.Interop.Word.InlineShape)shpi.shape;
        width = Convert.ToInt32(shape.Width);
        height = Convert.ToInt32(shape.Height);
      }

      string _tempImagePath = System.IO.Path.GetTempFileName();
      Bitmap image = new Bitmap((int)width, (int)height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      shpi.Select();
      // The picture reaches OCR through the clipboard: Word copies the selection, and a bitmap
      // found there is saved as PNG into the temp file.
      WordConverter.WordApp.Selection.Copy();
      if (Clipboard.GetDataObject() != null)
      {
        IDataObject data = Clipboard.GetDataObject();
        if (data != null && data.GetDataPresent(DataFormats.Bitmap))
        {
          Image img = (Image)data.GetData(DataFormats.Bitmap, true);
          Bitmap bmp = new Bitmap(img);
          bmp.Save(_tempImagePath, System.Drawing.Imaging.ImageFormat.Png);
        }
      }
      // A new English engine is created for each selection, reading its data from tessdata under
      // the data root.
      using (var engine = new TesseractEngine(officeFolder + @"\tessdata", "eng", EngineMode.Default))
      {
        using (Pix img = Pix.LoadFromFile(_tempImagePath))
        {
          using (Tesseract.Page page = engine.Process(img))
          {
            var text = page.GetText();
            // Only non-blank OCR text changes anything: it is shown, stored as alternative text,
            // approved is turned on and requiresFixing is turned off.
            if (!String.IsNullOrWhiteSpace(text))
            {
              txtAltText.Text = text;
              shpi.AlternativeText = text;
              shpi.shape.SetMetaAtt(enMetaTags.alttext, text);
              shpi.shape.SetMetaAttOn(enMetaTags.approved);
              shpi.shape.SetMetaAttOff(enMetaTags.requiresFixing);
            }
          }
        }
      }

      if (File.Exists(_tempImagePath)) File.Delete(_tempImagePath);
      try
      {
        // The entry is removed and reinserted at the same index so the list box shows its new
        // text, and the flag keeps SetSelected from running OCR again.
        _updatingImageListView = true;
        int selInd = ImagesListBox.SelectedIndex;
        ImagesListBox.Items.RemoveAt(selInd);
        ImagesListBox.Items.Insert(selInd, shpi);
        ImagesListBox.SetSelected(selInd, true);
      }
      catch (Exception e)
      {
        ErrorLogger.LogException(e);
        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
      }
      finally
      {
        _updatingImageListView = false;
      }
    }

    public override bool NextTask()
    {
      // The current picture is approved before moving on; if approval fails, true is returned with
      // the selection unchanged.
      if (ImagesListBox.SelectedIndex >= 0)
      {
        if (!ValidateItem(ImagesListBox.SelectedItem as ShapeInfo))
          return true;
      }
      // An empty list with no selection gives -1 == -1 and returns false; with items and no
      // selection, the increment selects the first.
      if ((ImagesListBox.SelectedIndex) == ImagesListBox.Items.Count - 1)
      {
        return false;
      }
      ImagesListBox.SelectedIndex++;
      return true;
    }

    public override bool PreviousTask()
    {
      // Uses lstData, which LoadData points at ImagesListBox.
      if (lstData.SelectedIndex <= 0) return false;
      lstData.SelectedIndex--;
      return true;
    }

    public override VerifierBrowseMode BrowseMode
    {
      get
      {
        return Properties.Settings.Default.BrowseMode;
      }
      set
      {
        // Saved on every change, the same as the grid path below.
        Properties.Settings.Default.BrowseMode = value;
        Properties.Settings.Default.Save();
      }
    }

    public override void LoadSetting()
    {
      // Registers BrowseMode in the settings grid; the value is read and written through
      // GetSettingValue and SetSettingValue.
      Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
    }

    protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
    {
      // The property's InternalName is used as the key into the stored settings.
      e.Value = Properties.Settings.Default[e.Property.InternalName];
    }

    protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
    {
      // Writes the grid's value and saves it at once.
      Properties.Settings.Default[e.Property.InternalName] = e.Value;
      Properties.Settings.Default.Save();
    }
  }
}
