/*
 * Lets the user group, ungroup and restack shapes on PowerPoint slides through a form that pairs a
 * slide tree with a multi-select list of shapes. LoadData fills the tree with the slides that
 * SlideSupportGrouping accepts, and selecting a node runs trePresentation_AfterSelect, which
 * rebuilds the shape list for that slide. Changes to the list selection are mirrored into the
 * PowerPoint window selection. The group, ungroup and z-order buttons act on the selected shapes
 * and then call trePresentation_AfterSelect again so the list matches the changed slide.
 * BrowseMode lives in the application settings and decides IsApplicable and the result of
 * Activate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using static GarsaNex.PAW.Converters.PowerPoint.PPUtility;
using Office = Microsoft.Office.Core;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Grouping
{
  [Plugin(PluginType.Verifier)]
  public partial class frmPPGrouping : VerifierBase
  {
    public frmPPGrouping()
    {
      // The base form's components are built first, then this form's own layout from the designer
      // part.
      base.InitializeComponent();
      this.InitializeComponent();
    }

    /// <summary>
    /// Set while lstImages_SelectedIndexChanged deselects items itself, so the SelectedIndexChanged
    /// events raised by SetSelected return at once instead of re-entering the sync logic.
    /// </summary>
    private bool internalChange;

    public override bool CanAffectOtherVerifier
    {
      get
      {
        return true;
      }
    }

    #region Class Overrides
    /// <summary>
    /// Returns true in every case, so CanDeactivate and Deactivate never block leaving this
    /// verifier.
    /// </summary>
    private bool ValidateAll()
    {
      return true;
    }

    public override void LoadData()
    {
      try
      {
        Globals.BusyEvent(true);

        try
        {
          trePresentation.Nodes.Clear();
          lstImages.Items.Clear();


          // PowerPoint's Slides collection is 1-based, so the loop runs from 1 to Count inclusive.
          int picCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
          for (int i = 1; i <= picCount; i++)
          {
            Microsoft.Office.Interop.PowerPoint.Slide slide = null;
            Globals.StatusEvent(i, picCount, ResourceManager.GetString("MSG_LOADING_DATA"));
            slide = PowerPointConverter.PPWin.Presentation.Slides[i];

            if (SlideSupportGrouping(slide))
            {
              TreeNode node = trePresentation.Nodes.Add("Slide " + slide.SlideIndex.ToString());
              // The Slide object is kept in Tag; trePresentation_AfterSelect and btnGroup_Click
              // read it back from the selected node.
              node.Tag = slide;
            }
          }
          if (trePresentation.Nodes.Count > 0)
          {
            // Setting SelectedNode raises AfterSelect, which fills lstImages for the first slide.
            trePresentation.SelectedNode = trePresentation.Nodes[0];
            HideMessage();
          }
          else
          {
            ShowMessage("Not Applicable, no groups detected and no elements can be grouped in this document.");
          }
        }
        catch (Exception ex)
        {
          ErrorLogger.LogException(ex);
          TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName
             , MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
        // Runs whether or not loading failed, after the tree and list have been filled.
        SelectCurrentTask();
      }
      finally
      {
        // Make sure we put some values back
        // to the statusbar
        Globals.StatusEvent(-1, -1, null);

        Globals.BusyEvent(false);
      }
    }

    public override void LoadSetting()
    {
      // BrowseMode is exposed as a setting in the navigation category, read and written through
      // GetSettingValue and SetSettingValue by its internal name.
      Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE")
             , "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV")
             , ResourceManager.GetString("SETTING_BROWS_MODE_DESC")
             , !Globals.IsProfessional));
    }

    protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
    {
      e.Value = Properties.Settings.Default[e.Property.InternalName];
    }

    protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
    {
      Properties.Settings.Default[e.Property.InternalName] = e.Value;
      // Each change is saved straight away, so it survives a restart without another save step.
      Properties.Settings.Default.Save();
    }

    public override bool CanDeactivate
    {
      get
      {
        if (Resetting) return true;

        return ValidateAll();
      }
    }

    public override bool NextTask()
    {
      if (lstImages.Items.Count == 0) return false;

      // At the last shape, moves on to the next slide; otherwise only the next list item is
      // selected.
      if (lstImages.SelectedIndex == lstImages.Items.Count - 1)
      {
        if (trePresentation.SelectedNode.NextNode == null) return false;
        // Each change of SelectedNode runs trePresentation_AfterSelect synchronously, so lstImages
        // already holds the new slide's shapes when the loop condition is checked; slides whose
        // list stays empty are skipped until the last node.
        do
        {
          trePresentation.SelectedNode = trePresentation.SelectedNode.NextNode;
        } while (lstImages.Items.Count == 0 && trePresentation.SelectedNode.NextNode != null);

        if (lstImages.Items.Count == 0) return false;
        lstImages.SelectedIndex = 0;
      }
      else
      {
        int index = lstImages.SelectedIndex;
        // Clearing first matters because the list allows several selected items; without it the
        // previous item would stay selected next to the new one.
        lstImages.SelectedItems.Clear();
        lstImages.SelectedIndex = index + 1;
      }
      lstImages.Focus();
      return true;
    }

    public override bool PreviousTask()
    {
      if (lstImages.Items.Count == 0) return false;

      // Mirrors NextTask: at the first shape (or with none selected) it walks back through slides
      // and lands on the last shape of the first slide that has any.
      if (lstImages.SelectedIndex <= 0)
      {
        if (trePresentation.SelectedNode.PrevNode == null) return false;
        do
        {
          trePresentation.SelectedNode = trePresentation.SelectedNode.PrevNode;
        } while (lstImages.Items.Count == 0 && trePresentation.SelectedNode.PrevNode != null);

        if (lstImages.Items.Count == 0) return false;
        lstImages.SelectedIndex = lstImages.Items.Count - 1;
      }
      else
      {
        int index = lstImages.SelectedIndex;
        lstImages.SelectedItems.Clear();
        lstImages.SelectedIndex = index - 1;
      }
      lstImages.Focus();
      return true;

    }
    public override bool Activate(bool reloadData)
    {
      this.Visible = true;

      // lstData is assigned before LoadData so it refers to this form's list for the rest of the
      // activation.
      lstData = lstImages;
      if (reloadData) LoadData();

      // With BrowseMode Never the data is still loaded, but the panel reports that it takes no
      // browsing.
      if (BrowseMode == VerifierBrowseMode.Never) return false;

      return true;
    }

    public override bool Deactivate()
    {
      if (Resetting || ValidateAll())
      {
        Visible = false;
        return true;
      }
      return false;
    }

    public override VerifierBrowseMode BrowseMode
    {
      get
      {
        return Properties.Settings.Default.BrowseMode;
      }
      set
      {
        Properties.Settings.Default.BrowseMode = value;
        Properties.Settings.Default.Save();
      }
    }

    /// <summary>
    /// A slide qualifies as soon as it holds one group that is not a placeholder, table or
    /// SmartArt, or two shapes that are neither placeholders nor tables. Example: a title
    /// placeholder plus two pictures gives validShapesCount 2 and returns true; a title placeholder
    /// plus one picture ends with 1 and returns false.
    /// </summary>
    private bool SlideSupportGrouping(Microsoft.Office.Interop.PowerPoint.Slide slide)
    {
      int validShapesCount = 0;
      foreach (Microsoft.Office.Interop.PowerPoint.Shape sh in slide.Shapes)
      {
        try
        {
          // Reading GroupItems is used as a group test: when it throws, the catch below swallows
          // it and the shape is only counted.
          int count = sh.GroupItems.Count;
          if (sh.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder
             && sh.Type != Microsoft.Office.Core.MsoShapeType.msoTable
              && sh.Type != Microsoft.Office.Core.MsoShapeType.msoSmartArt)
          {
            return true;
          }
        }
        catch
        {

        }

        // SmartArt is excluded from the group test above but still counts here toward the
        // two-shape rule.
        if (sh.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder && sh.Type != Microsoft.Office.Core.MsoShapeType.msoTable)
          validShapesCount++;
        if (validShapesCount > 1)
          return true;
      }

      return false;
    }

    /// <summary>
    /// return true if the verifier is applicable to the document
    /// </summary>
    public override bool IsApplicable
    {
      get
      {
        if (PowerPointConverter.PPWin == null) return false;

        // Always and Never decide the answer without scanning the slides. Any other mode needs at
        // least one qualifying slide.
        if (BrowseMode == VerifierBrowseMode.Always) return true;
        if (BrowseMode == VerifierBrowseMode.Never) return false;

        int i = 0;
        try
        {
          var count = PowerPointConverter.PPWin.Presentation.Slides.Count;

          for (i = 1; i <= count; i++)
          {
            Microsoft.Office.Interop.PowerPoint.Slide slide = null;
            slide = PowerPointConverter.PPWin.Presentation.Slides[i];

            if (SlideSupportGrouping(slide))
              return true;
          }
        }
        catch (Exception ex)
        {
          ErrorLogger.LogException(ex);
          TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName
                   , MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
        return false;
      }

    }

    private void frmGroupingInfo_Load(object sender, EventArgs e)
    {

    }

    private void trePresentation_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The focus is captured because selecting the slide in PowerPoint and refilling the list can
      // move it; the finally block restores it.
      Control currentControl = this.ActiveControl;
      try
      {
        // Reads the node through SelectedNode rather than the event arguments, which lets the
        // button handlers call this with null, null to refresh the list.
        Microsoft.Office.Interop.PowerPoint.Slide slide = trePresentation.SelectedNode.Tag as Microsoft.Office.Interop.PowerPoint.Slide;
        lstImages.Items.Clear();
        if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
        {
          PowerPointConverter.PPWin.Selection.Unselect();
          slide.Select();
        }
        var tmplist = new List<ShapeInfo>();

        // j is the 1-based position in slide.Shapes and is handed to ShapeInfo, so hidden shapes
        // are skipped without shifting the indices of the others.
        for (var j = 1; j <= slide.Shapes.Count; j++)
        {
          if (slide.Shapes[j].Visible == Office.MsoTriState.msoFalse)
            continue;
          tmplist.Add(new ShapeInfo(slide, slide.Shapes[j], slide.Shapes[j], null, lstImages, j));
        }

        for (var i = 0; i < tmplist.Count; i++)
        {
          if (tmplist[i].shape.Type == Microsoft.Office.Core.MsoShapeType.msoPlaceholder
             || tmplist[i].shape.Type == Microsoft.Office.Core.MsoShapeType.msoTable
              || tmplist[i].shape.Type == Microsoft.Office.Core.MsoShapeType.msoSmartArt)
          {

          }
          else
          {
            // Placeholders, tables and SmartArt are left out of the list; the returned position is
            // stored so each entry knows its own list index.
            tmplist[i].ListIndex = lstImages.Items.Add(tmplist[i]);
          }
        }
      }
      catch (Exception ee)
      {

      }
      finally
      {
        //force the focus back to original control
        if (currentControl != null) currentControl.Focus();
      }
    }

    private void lstImages_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (internalChange)
      {
        return;
      }

      // Buttons follow the selection count: Select Intersecting needs exactly one item, Group
      // needs two or more, UnGroup needs one item that is a group, and the z-order buttons need at
      // least one.
      btnSelectIntersecting.Enabled = lstImages.SelectedItems.Count == 1
          ? true
          : false;
      btnGroup.Enabled = lstImages.SelectedItems.Count > 1
          ? true
          : false;

      btnUnGroup.Enabled = lstImages.SelectedItems.Count == 1 && (lstImages.SelectedItem as ShapeInfo).IsGroup
          ? true
          : false;
      btnBringToFront.Enabled = lstImages.SelectedItems.Count > 0;
      btnSendToBack.Enabled = lstImages.SelectedItems.Count > 0;

      if (lstImages.SelectedItems.Count == 0)
      {
        return;
      }

      // The PowerPoint selection is rebuilt from scratch: cleared, the window moved to the slide,
      // then each listed shape added with msoFalse so it joins rather than replaces the selection.
      PowerPointConverter.PPWin.Selection.Unselect();
      try
      {
        int slideIndex = (lstImages.SelectedItems[0] as ShapeInfo).Slide.SlideIndex;

        PowerPointConverter.PPApp.ActiveWindow.View.GotoSlide(slideIndex);
        foreach (ShapeInfo shapeInfo in lstImages.SelectedItems)
        {
          shapeInfo.shape.Select(Office.MsoTriState.msoFalse);
        }
      }
      catch
      {
        TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName
           , MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      // Any list item whose shape did not end up in the PowerPoint selection is deselected,
      // keeping both selections equal.
      try
      {
        internalChange = true;
        for (int i = 0; i < lstImages.SelectedIndices.Count; i++)
        {
          ShapeInfo item = lstImages.Items[lstImages.SelectedIndices[i]] as ShapeInfo;
          bool found = false;
          foreach (Microsoft.Office.Interop.PowerPoint.Shape shI in PowerPointConverter.PPApp.ActiveWindow.Selection.ShapeRange)
          {
            if (item.shape == shI)
            {
              found = true;
              break;
            }
          }

          if (!found)
          {
            lstImages.SetSelected(lstImages.SelectedIndices[i], false);
            // Deselecting reorders SelectedIndices, so the scan restarts from the first entry.
            // Example: selected {1, 3, 4} with item 3 missing becomes {1, 4} and is checked again
            // from index 0.
            i = -1;
          }
        }
      }
      finally
      {
        internalChange = false;
      }

      lstImages.Focus();
    }

    private void btnSelectAllButTitle_Click(object sender, EventArgs e)
    {
      // The first non-title shape is selected with msoTrue to replace PowerPoint's selection;
      // later ones use msoFalse to add to it. Each SelectedItems.Add also raises
      // SelectedIndexChanged.
      bool useTrue = true;
      lstImages.SelectedItems.Clear();
      for (int i = 0; i < lstImages.Items.Count; i++)
      {
        if (!(lstImages.Items[i] as ShapeInfo).IsTitle)
        {
          lstImages.SelectedItems.Add(lstImages.Items[i]);
          (lstImages.Items[i] as ShapeInfo).shape.Select(useTrue ? Office.MsoTriState.msoTrue : Office.MsoTriState.msoFalse);
          useTrue = false;
        }
      }
      btnSelectAllButTitle.Focus();
    }

    private void btnSelectIntersecting_Click(object sender, EventArgs e)
    {
      if (lstImages.SelectedItems.Count != 1)
        return;

      ShapeInfo si = lstImages.SelectedItems[0] as ShapeInfo;
      // Bounds come from the shape's Left, Top, Width and Height. IntersectsWith needs real
      // overlap: (0,0,100,50) and (90,40,20,20) intersect, while (0,0,100,50) and (100,0,10,10)
      // only touch and are not added.
      RectangleF siRect = new RectangleF(si.shape.Left, si.shape.Top, si.shape.Width, si.shape.Height);

      for (int i = 0; i < lstImages.Items.Count; i++)
      {
        ShapeInfo tmp = lstImages.Items[i] as ShapeInfo;
        // Items are matched by ID so the reference shape is not tested against itself.
        if (tmp.ID == si.ID)
          continue;
        RectangleF tmpRect = new RectangleF(tmp.shape.Left, tmp.shape.Top, tmp.shape.Width, tmp.shape.Height);
        if (siRect.IntersectsWith(tmpRect))
          lstImages.SelectedItems.Add(lstImages.Items[i]);
      }
    }

    private void btnGroup_Click(object sender, EventArgs e)
    {
      if (lstImages.SelectedItems.Count <= 1)
        return;

      try
      {
        // Shapes.Range takes an array of indices, so the selected items' ShapeIndex values are
        // packed into an object array for the COM call.
        object[] shapenames = new object[lstImages.SelectedItems.Count];
        for (int i = 0; i < lstImages.SelectedItems.Count; i++)
        {

          shapenames[i] = (lstImages.SelectedItems[i] as ShapeInfo).ShapeIndex;
        }

        Microsoft.Office.Interop.PowerPoint.Shape result = (trePresentation.SelectedNode.Tag as Microsoft.Office.Interop.PowerPoint.Slide).Shapes.Range(shapenames).Group();
        new ShapeInfo(trePresentation.SelectedNode.Tag as Microsoft.Office.Interop.PowerPoint.Slide, result, result, null, null, -1);
        // Grouping changes the slide's shapes and their indices, so the list is rebuilt from the
        // slide.
        trePresentation_AfterSelect(null, null);
      }
      catch (Exception ex)
      {
        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_GROUPING_OBJECTS_PP"), ResourceManager.ApplicationName
           , MessageBoxButtons.OK, MessageBoxIcon.Hand);
        ErrorLogger.LogException(ex);
      }
    }

    private void btnUnGroup_Click(object sender, EventArgs e)
    {
      if (lstImages.SelectedItems.Count != 1)
        return;

      try
      {
        ShapeInfo si = lstImages.SelectedItem as ShapeInfo;
        if (si.IsGroup)
        {
          try
          {
            // A failed ungroup shows a message but still falls through to the list refresh below.
            si.shape.Ungroup();
          }
          catch
          {
            TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_LOAD_VERIFIER"), ResourceManager.ApplicationName
                     , MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }

          trePresentation_AfterSelect(null, null);
        }
      }
      catch (Exception ex)
      {
        ErrorLogger.LogException(ex);       
      }
    }

    private void btnDeselect_Click(object sender, EventArgs e)
    {
      PowerPointConverter.PPWin.Selection.Unselect();
      lstImages.SelectedItems.Clear();
    }

    private void btnSendToBack_Click(object sender, EventArgs e)
    {
      if (lstImages.SelectedItems != null && lstImages.SelectedItems.Count > 0)
      {
        // Shapes move in list selection order, so with A then B selected, B is sent last and ends
        // up behind A; failures on one shape are ignored and the rest still move.
        for (int i = 0; i < lstImages.SelectedItems.Count; i++)
        {
          ShapeInfo si = lstImages.SelectedItems[i] as ShapeInfo;

          if (si != null)
          {
            try
            {
              if (si.shape != null)
              {
                si.shape.ZOrder(Office.MsoZOrderCmd.msoSendToBack);
              }
            }
            catch
            { }
          }
        }

        // The list is rebuilt after the z-order change from the slide's current shapes.
        trePresentation_AfterSelect(null, null);
      }
    }

    private void btnBringToFront_Click(object sender, EventArgs e)
    {
      if (lstImages.SelectedItems != null && lstImages.SelectedItems.Count > 0)
      {
        // Same order rule as sending to back: the last selected shape brought forward ends up
        // frontmost.
        for (int i = 0; i < lstImages.SelectedItems.Count; i++)
        {
          ShapeInfo si = lstImages.SelectedItems[i] as ShapeInfo;

          if (si != null)
          {
            try
            {

              if (si.shape != null)
              {
                si.shape.ZOrder(Office.MsoZOrderCmd.msoBringToFront);
              }
            }
            catch
            { }
          }
        }

        trePresentation_AfterSelect(null, null);
      }
    }

    #endregion
  }
}
