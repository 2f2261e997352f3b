/*
 * Shows the document's styles as read through OpenXML, shows where the selected style is used, and
 * warns when no Heading-family style is found. LoadData collapses Word's selection, rebuilds
 * lstStyles through IsHeaderStyleUsed and shows errorPanel if no heading style turns up. Picking a
 * style fills lstStyleUsage from GetStyleUsage, and picking a usage entry selects that range in
 * Word, but only in screen reader mode. Activate reloads only when the stored UUID no longer
 * matches FileUpdatedUUID or the list is empty, then decides from BrowseMode whether to stop.
 * _documentUsesHeaderStyles is written by IsHeaderStyleUsed and CheckTagStyleContainsHeadings and
 * read by Activate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;
using Application = Microsoft.Office.Interop.Word.Application;
using Wd = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Styles
  {
    [Plugin(PAW.Common.PluginType.Verifier)]
  public partial class frmStylesInfo : VerifierBase
    {
    /// <summary>
    /// Result of the last heading scan; Activate returns its negation when BrowseMode is neither
    /// AlwaysSkip nor AlwaysStop.
    /// </summary>
    bool _documentUsesHeaderStyles = false;
    public frmStylesInfo ()
      {
      base.InitializeComponent();
      InitializeComponent();
      // Taking the UUID here means the first Activate does not reload because of the UUID; it
      // still reloads because lstStyles starts empty.
      _originalUUID = Converters.Word.WordConverter.FileUpdatedUUID;
      pboxWarning.Image = new Bitmap(ResourceManager.GetResource("GarsaNex.PAW.Converters.Word.Resources.warning2.jpg"));
      }

    public static bool IsStringEmpty ( string str )
      {
        var result = true;
        for( var i = 0 ; i < str.Length ; i++ )
          {
            if( str[i] > 0x0020 && str[i] != 0xA0 )
              {
                result = false;
                break;
              }
          }
        return result;
      }

     /// <summary>
     /// Follows BaseStyle links while the current style is non-null with a non-empty NameLocal,
     /// returning the last named one; a null or nameless input comes back unchanged.
     /// </summary>
     private Microsoft.Office.Interop.Word.Style GetBaseStyles( Microsoft.Office.Interop.Word.Style style )
      {
      Microsoft.Office.Interop.Word.Style result = style;
        while( style != null && !String.IsNullOrEmpty(style.NameLocal) )
          {
          result = style;
            style = style.BaseStyle as Microsoft.Office.Interop.Word.Style;
          }
        return result;
      }

    /// <summary>
    /// Rebuilds lstStyles as a side effect, so every caller (LoadData and IsApplicable) also resets
    /// the style selection.
    /// </summary>
    private bool IsHeaderStyleUsed ( )
      {
      // The field starts from false on each call, so every style is checked again.
      _documentUsesHeaderStyles = false;
      List<StyleUtilityOpenXML> docStyles = StyleUtilityOpenXML.GetDocumentStylesOpenXml(Converters.Word.WordConverter.WDocXMl);
        if( docStyles != null && docStyles.Count > 0 )
          docStyles.Sort(( StyleUtilityOpenXML x, StyleUtilityOpenXML y ) => { return string.Compare(x.StyleId, y.StyleId); });
      List<StyleUtilityOpenXML> styles = new List<StyleUtilityOpenXML>();

        foreach( StyleUtilityOpenXML style in docStyles )
          {
            try
              {
                // Name comparison ignores case; t.Name is never blank here because only styles
                // with a non-blank name are added.
                if( !string.IsNullOrWhiteSpace(style.Name) && !styles.Any(t => t.Name.ToLower() == style.Name.ToLower()) )
                  styles.Add(style);

                // Overwriting the flag cannot turn it back to false, because
                // CheckTagStyleContainsHeadings returns the field itself, which only ever gets set
                // to true.
                _documentUsesHeaderStyles = CheckTagStyleContainsHeadings(style);

              var baseStyle = style.BaseStyle;
              if( baseStyle != null )
                _documentUsesHeaderStyles = CheckTagStyleContainsHeadings(baseStyle);
              }
            catch( Exception )
              {
              }
          }

        lstStyles.Items.Clear();
        // Each StyleInfo's ToString supplies the text shown in the list.
        styles.ForEach(( StyleUtilityOpenXML t ) => { lstStyles.Items.Add(new StyleInfo(t, Converters.Word.WordConverter.WordApp)); });

        // Setting SelectedItem raises SelectedIndexChanged, which fills lstStyleUsage for the
        // first style.
        if( lstStyles.Items.Count > 0 )
          lstStyles.SelectedItem = lstStyles.Items[0];

        return _documentUsesHeaderStyles;
      }

    /// <summary>
    /// Check for word document Index tag style in "Heading"
    /// </summary>
    private bool CheckTagStyleContainsHeadings(StyleUtilityOpenXML style)
      {
      // Name is tested case-sensitively, so "Heading 1" and "Headings" count while "heading 1" and
      // a bare "Heading" do not. OriginalName is tested without regard to case, with the same
      // bare-"Heading" exclusion.
      var name = style.Name;
      if (!_documentUsesHeaderStyles && (name != null && (name.StartsWith("Heading") && !name.Equals("Heading"))))
        {
        _documentUsesHeaderStyles = true;
        }

      if( !_documentUsesHeaderStyles && (!string.IsNullOrWhiteSpace(style.OriginalName) && ( style.OriginalName.ToLower().StartsWith("Heading".ToLower()) && !style.OriginalName.ToLower().Equals("Heading".ToLower()))) )
        {
        _documentUsesHeaderStyles = true;
        }

      return _documentUsesHeaderStyles;
      }

    /// <summary>
    /// If style is not a StyleUtilityOpenXML, the as-cast yields null and .Name throws; ToString
    /// then falls back to the MSG_STYLE_NO_NAME text.
    /// </summary>
    private class StyleInfo
      {
      public Object style;
      readonly Application word;
      Object oMissing = System.Type.Missing;

      public StyleInfo ( Object style, Application word )
        {
          this.style = style;
          this.word = word;
        }

      public override string ToString ( )
        {
        try
          {
            return ( style as StyleUtilityOpenXML ).Name;
          }
        catch( Exception ex )
          {
          if (ex is AccessViolationException)
            ErrorLogger.LogException(ex);
            return ResourceManager.GetString("MSG_STYLE_NO_NAME");
          }
        }

      public StyleUtilityOpenXML Style
        {
        get
          {
            return ( style as StyleUtilityOpenXML );
          }
        }
      }

    /// <summary>
    /// ToString trims the range text, then turns each character that is not a letter, digit or
    /// punctuation into a space: "Intro\tText\r" becomes "Intro Text". A null range gives "".
    /// </summary>
    private class StyleUsageEntry
      {
      public RangeInfo rangeInfo;

      public RangeInfo Range
        {
        get { return rangeInfo; }
        set { rangeInfo = value; }
        }

      public StyleUsageEntry ( RangeInfo range )
        {
          rangeInfo = range;
        }

      public override string ToString ( )
        {
        string rangeString = "";
        string returnString = "";
          if( rangeInfo != null )
            {
              rangeString = rangeInfo.ToString();
              rangeString = rangeString.Trim();
            char[] charArray = rangeString.ToCharArray();
            for( int i = 0 ; i < charArray.Length ; i++ )
              {
                if( Char.IsLetterOrDigit(charArray[i]) || Char.IsPunctuation(charArray[i]) )
                  returnString += charArray[i];
                else
                  returnString += " ";
              }
            }
          return returnString;
        }
      }



    public override void LoadData()
      {
      try
        {
          // Points the base class's lstData at the styles list.
          lstData = lstStyles;

          // Collapse selestion to start to pick a predictable starting point (document does not always open to the top in chrome)
          Object start = Wd.WdCollapseDirection.wdCollapseStart;
          Converters.Word.WordConverter.WordApp.Selection.Collapse(ref start);

          lstStyles.Items.Clear();
          lstStyleUsage.Items.Clear();
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

          // This function loads the styles and checks if styles in the Heading(x) family exist (if not, show the warning panel)
          _documentUsesHeaderStyles = IsHeaderStyleUsed();
          // Only a missing heading style shows errorPanel.
          if( !_documentUsesHeaderStyles )
            {
            lblMessage.Text = ResourceManager.GetString("MSG_NO_HEADING_STYLES");
              errorPanel.Visible = true;

            }
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
          SelectCurrentTask();
        }
      catch( System.Exception ex )
        {
          ErrorLogger.LogException(ex);
        }
      }


    public override bool CanDeactivate
      {
      get
        {
        return true;
        }
      }

    /// <summary>
    /// Returns true only when the selection moved: with no selection it picks index 0, and with 3
    /// items at index 2 it returns false.
    /// </summary>
    public override bool NextTask()
      {
      if(lstStyles.Items.Count > 0)
        {
        if (lstStyles.SelectedItem == null)
          {
          lstStyles.SelectedIndex = 0;
          return true;
          }
          if( lstStyles.SelectedIndex < lstStyles.Items.Count - 1 )
            {
                lstStyles.SelectedIndex = lstStyles.SelectedIndex + 1;
                return true;
            }
        }
      return false;
    }

    public override bool PreviousTask()
      {
      // A SelectedIndex of -1 (no selection) or 0 cannot move back.
      if( lstStyles.SelectedIndex <= 0 )
        return false;

        lstStyles.SelectedIndex = lstStyles.SelectedIndex - 1;
      return true;
    }


    // return false indicating do not run this verifier
    public override bool Activate(bool reloadData)
      {
        this.Visible = true;
        // Reloading also refreshes _documentUsesHeaderStyles, which the final return below depends
        // on.
        if( String.IsNullOrWhiteSpace(_originalUUID) || _originalUUID != Converters.Word.WordConverter.FileUpdatedUUID || lstStyles.Items.Count == 0 )
          {
          LoadData();
          _originalUUID = Converters.Word.WordConverter.FileUpdatedUUID;
          }

      // AlwaysSkip is checked before AlwaysStop; for any other mode the screen stops only when no
      // heading style was found.
      if( this.BrowseMode == VerifierBrowseMode.AlwaysSkip )
        return false;

      if( this.BrowseMode == VerifierBrowseMode.AlwaysStop )
        return true;


      return !_documentUsesHeaderStyles;
      }

    public override bool Deactivate()
      {
        this.Visible = false;
      return true;
      }


    /// <summary>
    /// Setting the mode saves user settings at once; the user-scoped default is AlwaysStop.
    /// </summary>
    public override VerifierBrowseMode BrowseMode
      {
      get { return Properties.Settings.Default.BrowseMode; }
      set
        {
        Properties.Settings.Default.BrowseMode = value;
        Properties.Settings.Default.Save();
        }
      }

    public override bool IsApplicable
      {
      get
        {
        // With no Word window the verifier is never applicable, whatever BrowseMode says.
        if (Converters.Word.WordConverter.WWin == null)
          return false;

        if( BrowseMode == VerifierBrowseMode.AlwaysStop )
          return true;

        if( BrowseMode == VerifierBrowseMode.AlwaysSkip )
          return false;

        // This call rescans the styles and repopulates lstStyles.
        return !IsHeaderStyleUsed();
        }
      }


    private void lstStyles_SelectedIndexChanged(object sender, EventArgs e)
      {
        try
          {
            StyleInfo styleInfo = lstStyles.SelectedItem as StyleInfo;

            // With no selection styleInfo is null, so this throws before Clear; the exception is
            // logged and the old usage list stays in place.
            var si = styleInfo.Style;

            lstStyleUsage.Items.Clear();

            var usageList = StyleUtilityOpenXML.GetStyleUsage(si, Converters.Word.WordConverter.WDoc.FullName);
            if (usageList != null && usageList.Count > 0)
              {
              foreach (var item in usageList)
                {
                  lstStyleUsage.Items.Add(item);
                }
              }
            // Keeps the base class's task index in step with the chosen style.
            CurrentTaskNo = lstStyles.SelectedIndex;
          }
        catch( System.Exception ex )
          {
            ErrorLogger.LogException(ex);
          }
      }

    private void lstStyleUsage_SelectedIndexChanged(object sender, EventArgs e)
      {
      // No screen reader mode, but focus is in list...just exit with no action
      if( Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No )
        return;
      try
        {
        // Focus is saved before Word's selection changes and restored in finally, even if Select
        // throws.
        SaveFocus();

        // Collapse selestion to start to pick a predictable starting point (document does not always open to the top in chrome)
        Object start = Wd.WdCollapseDirection.wdCollapseStart;
        Converters.Word.WordConverter.WordApp.Selection.Collapse(ref start);

        // Items that are not RangeInfo leave Word's selection collapsed at its start.
        RangeInfo rngInfo = lstStyleUsage.SelectedItem as RangeInfo;
        if (rngInfo != null)
          {
            rngInfo.Select();
          }
        }
        catch (System.Exception ex)
          {
            ErrorLogger.LogException(ex);
          }
      finally
        {
        RestoreFocus();
        }
      }

    public override void LoadSetting()
      {
      // Registers BrowseMode by its internal name, the key that GetSettingValue and
      // SetSettingValue look up.
      Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
        "BrowseMode", typeof (VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
        ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
      }

    #region properties


    protected override void GetSettingValue ( object sender, PropertySpecEventArgs e )
      {
      // Reads the stored value keyed by the property's internal name, here "BrowseMode".
      e.Value = Properties.Settings.Default[e.Property.InternalName];
      }

    protected override void SetSettingValue ( object sender, PropertySpecEventArgs e )
      {
      // Writes the value and saves it at once, the same way the BrowseMode setter does.
      Properties.Settings.Default[e.Property.InternalName] = e.Value;
      Properties.Settings.Default.Save();
      }
    #endregion
    }
  }
