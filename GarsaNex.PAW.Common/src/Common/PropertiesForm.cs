/*
 * Loads licensing, version-history and preference values from the shared XML settings file under
 * the common application data folder and shows them as rows of a PropertyBag in a PropertyGrid.
 * The bag's GetValue and SetValue events send each row, by its internal name, to GetSettingValue
 * and SetSettingValue, which read and write the SET_ fields. Rows whose name starts with "_style_"
 * read and write heading levels in a style map document instead. On OK, buttonSave writes the
 * editable fields back through Utilities.SettingFile and stores the style map in application
 * settings. buttonUpgrade blanks licensing entries in the file so that a new key or server URL is
 * used after a restart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common.LicenseManager;

namespace GarsaNex.PAW.Common
{
  /// <summary>
  /// DialogResult is OK only after buttonSave; callers check IsUpgrade to learn whether
  /// buttonUpgrade rewrote the licensing entries.
  /// </summary>
  public class PropertiesForm : Form
  {
    #region Public Enumerations
    /// <summary>
    /// Stored in the file as its integer value; Physical (0) is used when the OrderPriority node is
    /// missing or blank.
    /// </summary>
    public enum enOrderPriority
    {
      Physical = 0,
      Reflow = 1
    }
    /// <summary>
    /// The grid shows these Description texts, and SetSettingValue maps the chosen text back
    /// through GetEnumValueFromDescription, so a description must stay unique within the enum.
    /// </summary>
    public enum enGenerateTagsUsing
    {
      [Description("Standard Tags")]
      StandardTags = 0,
      [Description("Office Style Names")]
      OfficeStyleNames = 1
    }
    /// <summary>
    /// Yes is 0 and No is 1, so the file holds "0" for yes and "1" for no, both when parsed in the
    /// constructor and when written by buttonSave.
    /// </summary>
    public enum enYesNo
    {
      Yes = 0,
      No = 1
    }
    /// <summary>
    /// None (0) has no key in headingTags: reading a style with any other tag gives None, and
    /// writing None stores "P".
    /// </summary>
    public enum enHeadingLevel
    {
      None = 0,
      H1 = 1,
      H2 = 2,
      H3 = 3,
      H4 = 4,
      H5 = 5,
      H6 = 6,
      H7 = 7,
      H8 = 8,
      H9 = 9,
      H10 = 10,
      H11 = 11,
      H12 = 12
    };
    #endregion //Public Enumerations

    #region Variables
    /// <summary>
    /// SET_ActivationKey is read only when no server is configured; otherwise it stays null.
    /// </summary>
    private string SET_ProductKey, SET_ActivationKey, SET_Server, SET_ProductName;
    /// <summary>
    /// Taken from the UpdateHistory entry with the highest BuildNumber; these stay null when the
    /// history has no entries.
    /// </summary>
    private string SET_BuildNumber, SET_Version, SET_Date, SET_Description;
    private enOrderPriority SET_OrderPriority;
    /// <summary>
    /// The constructor always replaces the initializers from here through UpdateTOC; its own
    /// fallbacks decide the value when a node is missing.
    /// </summary>
    private enYesNo SET_ShowOrderWarning = enYesNo.No;
    private enGenerateTagsUsing SET_GenerateTagsUsing = enGenerateTagsUsing.OfficeStyleNames;
    private enYesNo SET_CheckForUpdates;
    private enYesNo SET_EnableColorContrast = enYesNo.No;
    private enYesNo SET_ScreenReaderMode = enYesNo.No;
    private enYesNo SET_UpdateTOC = enYesNo.No;
    /// <summary>
    /// KeepTrying and IsSecurity are read only when a server is configured; otherwise these initial
    /// No values are what buttonSave writes back.
    /// </summary>
    private enYesNo SET_KeepTrying = enYesNo.No;
    private enYesNo SET_IsSecurity = enYesNo.No;
    /// <summary>
    /// Working copy of the style map from application settings; SetSettingValue edits only this
    /// document until buttonSave stores its InnerXml.
    /// </summary>
    private XmlDocManager xStylesDoc = new XmlDocManager();
    /// <summary>
    /// Maps tag text "H1" through "H12" to enHeadingLevel; LoadHeadingTags fills it before any
    /// style lookup.
    /// </summary>
    private Hashtable headingTags = new Hashtable();
    #endregion //Variables

    #region Constructor
    /// <summary>
    /// InitializeComponent must run first so buttonUpgrade and propertyGrid exist before they are
    /// used below; doc.Load throws on a missing or malformed file, and nothing here catches it, so
    /// construction fails.
    /// </summary>
    public PropertiesForm()
    {
      InitializeComponent();
      LoadHeadingTags();

      // load preferences -- __should__ all be defaulted in the Installer
      string szPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      // Adds the separator only when the folder path lacks it, so the relative part joins with
      // exactly one backslash.
      if (! szPath.EndsWith("\\")) szPath += "\\";
      szPath += @"GarsaNex\PAW\Settings.xml";
      XmlDocument doc = new XmlDocument();
      doc.Load(szPath);
      // Absolute XPath from the document root; a missing node gives null, which becomes an empty
      // key.
      XmlNode node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Key");
      SET_ProductKey = (node == null ? string.Empty : node.InnerText);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ProductVersion");
      SET_ProductName = (node == null || string.IsNullOrWhiteSpace(node.InnerText) ? string.Empty : node.InnerText);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Server");
      SET_Server = (node == null || string.IsNullOrWhiteSpace(node.InnerText) ? string.Empty : node.InnerText);
      // The presence of a server picks the licensing mode: without one the activation key is read,
      // with one the KeepTrying and Security flags; the bag rows below use the same test.
      if (string.IsNullOrWhiteSpace(SET_Server))
      {
        node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ActivationKey");
        SET_ActivationKey = (node == null || string.IsNullOrWhiteSpace(node.InnerText) ? string.Empty : node.InnerText);
      }
      else
      {
        node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/KeepTrying");
        // Convert.ToByte parses the text, e.g. "1" gives enYesNo.No; non-numeric text throws
        // FormatException, and a number such as "5" casts without error to an unnamed enum value.
        SET_KeepTrying = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
              (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.No);
        node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Security");
        SET_IsSecurity = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
              (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.No);
      }
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ShowOrderWarning");
      SET_ShowOrderWarning = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.No);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/OrderPriority");
      SET_OrderPriority = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enOrderPriority)Convert.ToByte(node.InnerText) : enOrderPriority.Physical);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/GenerateTagsUsing");
      SET_GenerateTagsUsing = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
        (enGenerateTagsUsing)Convert.ToByte(node.InnerText) : enGenerateTagsUsing.OfficeStyleNames);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/AutomaticUpdate");
      // For AutomaticUpdate and EnableColorContrast a missing or blank node gives Yes, unlike the
      // other flags, which fall back to No.
      SET_CheckForUpdates = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.Yes);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/EnableColorContrast");
      SET_EnableColorContrast = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.Yes);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ScreenReaderMode");
      SET_ScreenReaderMode = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.No);
      node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/UpdateTOC");
      SET_UpdateTOC = (node != null && !string.IsNullOrWhiteSpace(node.InnerText) ?
            (enYesNo)Convert.ToByte(node.InnerText) : enYesNo.No);
      // With an activation key but no stored product name, the license type is derived from the
      // key, the product name comes from Globals, and that name is written back to the settings
      // file.
      if ( (! string.IsNullOrEmpty(SET_ActivationKey)) &&
          ((string.IsNullOrWhiteSpace(SET_ProductName))) )
      {
        Globals.LicenseType = LicenseManager.LicenseManager.GetLicenseType(SET_ActivationKey);
        SET_ProductName = Globals.GetActivationType;
        //UPDATE USER SETTINGS
        System.Threading.Tasks.Task.Factory.StartNew(() =>
        {
          // Runs on a task-pool thread; the constructor continues without waiting for the write to
          // finish.
          LicenseManager.LicenseManager lm = new LicenseManager.LicenseManager("PAW", "01000");
          lm.SettingFile.SetProductVersion(SET_ProductName);
        });
      }
      // Shown only without a server and when the edition differs from the resource name
      // (case-insensitive) or a key is empty; e.g. no server, matching name and both keys set
      // hides the button.
      buttonUpgrade.Visible = string.IsNullOrEmpty(SET_Server) && ((!SET_ProductName.Equals(Properties.Resources.OFFICEPROFESSIONAL, StringComparison.InvariantCultureIgnoreCase)) ||
                              string.IsNullOrEmpty(SET_ProductKey) || string.IsNullOrEmpty(SET_ActivationKey));
      // find latest version
      XmlNodeList list = doc.DocumentElement.SelectNodes("/PAW/UpdateHistory/*");
      // Strict greater-than keeps the first of equal builds and never selects a build of 0 or
      // below; for builds 120, 135, 130 the 135 entry fills the version fields.
      int iLatestBuild = 0;
      int iItems = list.Count;
      for (int i = 0; i < iItems; ++i)
      {
        XmlNode item = list[i];
        // Each history entry needs a BuildNumber child with integer text, or this line throws.
        int iBuild = Convert.ToInt32(item.SelectSingleNode("BuildNumber").InnerText);
        if (iBuild > iLatestBuild)
        {
          iLatestBuild = iBuild;
          SET_BuildNumber = iLatestBuild.ToString();
          SET_Version = item.SelectSingleNode("Version").InnerText;
          SET_Date = item.SelectSingleNode("Date").InnerText;
          SET_Description = item.SelectSingleNode("Description").InnerText;
        }
      }

      // load styles
      xStylesDoc.LoadXml(Properties.Settings.Default.StyleMap);

      // Create a new empty PropertyBag that we will use as the SelectedObject
      // for our PropertyGrid.
      PropertyBag bag = new PropertyBag();

      // Wire up our event handlers...
      bag.GetValue += new PropertySpecEventHandler(GetSettingValue);
      // Row values live in the SET_ fields; the grid reaches them only through these two handlers.
      bag.SetValue += new PropertySpecEventHandler(SetSettingValue);

      // Add some properties to the PropertyBag
      //
      // Note: the order in which you add the properties to the @PropertyBag
      // determines their default display order in the PropertyGrid...
      bag.Properties.Add(new PropertySpec("Product", "PRODUCTNAME", "System.String", "General", "Product Name", true));
      // The second argument is the internal name both handlers switch on; the string rows have no
      // case in SetSettingValue, so grid edits to them are not stored.
      bag.Properties.Add(new PropertySpec("Product Key", "KEY", "System.String", "License", "CommonLook Office Product Key", true));
      // Repeats the server test so the rows match the fields the constructor loaded.
      if (string.IsNullOrWhiteSpace(SET_Server))
        bag.Properties.Add(new PropertySpec("Activation Key", "ACTIVATIONKEY", "System.String", "License", "CommonLook Office Activation Key", true));
      else
      {
        bag.Properties.Add(new PropertySpec("Keep Trying", "KEEPTRYING", typeof(enYesNo), "License", "Keep Trying Connect To License Server.", false));
        bag.Properties.Add(new PropertySpec("Security", "ISSECURITY", typeof(enYesNo), "License", "Secure Connect To License Server.", false));
        bag.Properties.Add(new PropertySpec("Server", "SERVER", "System.String", "License", "Server URL", true));
      }
      bag.Properties.Add(new PropertySpec("Build Number", "BUILD", "System.String", "Version", "CommonLook Office Build Number", true));
      bag.Properties.Add(new PropertySpec("Version", "VERSION", "System.String", "Version", "CommonLook Office Version Number", true));
      bag.Properties.Add(new PropertySpec("Update Date", "UDATE", "System.String", "Version", "CommonLook Office Last Update Date", true));
      bag.Properties.Add(new PropertySpec("Update Description", "UDESCRIPTION", "System.String", "Version", "CommonLook Office Update Description", true));
      bag.Properties.Add(new PropertySpec("Order Priority", "ORDERPRIORITY", typeof(enOrderPriority), "Advanced", "Physical or Reflow priority", false));
      // Uses GenerateTag so the row gets GenerateTagsConverter's drop-down of description strings;
      // that is why the handlers pass this value as text, not as the enum.
      bag.Properties.Add(new PropertySpec("Generate Tags using", "GENERATETAGSUSING", typeof(GenerateTag), "Advanced", "Word Style Names or Standard Tags Only", false));
      bag.Properties.Add(new PropertySpec("Show Order Warning", "SHOWORDERWARNING", typeof(enYesNo), "Advanced", "Display warning for potential order issues.", false));
      bag.Properties.Add(new PropertySpec("Check for Updates", "CHECKFORUPDATES", typeof(enYesNo), "Advanced", "Check for Updates from GarsaNex Technologies Update Server.", false));
      bag.Properties.Add(new PropertySpec("Screen Reader Mode", "SCREENREADERMODE", typeof(enYesNo), "Advanced", "Enable/Disable Screen Reader Mode.", false));
      bag.Properties.Add(new PropertySpec("Warn before updating TOCs", "UPDATETOC", typeof(enYesNo), "Advanced", "Warn user before updating TOCs.", false));
      bag.Properties.Add(new PropertySpec("Enable color contrast checkpoint", "ENABLECOLORCONTRAST", typeof(enYesNo), "Advanced", "Enable color contrast checkpoint.", false));

      // Finally, set the PropertyGrid's SelectedObject to our PropertyBag...
      this.Setting = bag;
    }
    #endregion //Constructor

    #region Internal Classes Converter
    /// <summary>
    /// Carries the TypeConverter attribute that gives the Generate Tags row its list of choices.
    /// </summary>
    [TypeConverter(typeof(GenerateTagsConverter))]
    internal class GenerateTag : Component
    {
      private string generateTags = "Office style names";

      public string GenerateTags
      {
        get => generateTags;
        set => generateTags = value;
      }
    }
    #endregion //Internal Classes Converter

    #region GenerateTagsConverter
    /// <summary>
    /// Offers the enGenerateTagsUsing descriptions as the standard values of a string-typed row.
    /// </summary>
    internal class GenerateTagsConverter : StringConverter
    {
      /// <summary>
      /// Static, so one list is built and shared by every converter instance.
      /// </summary>
      private static TypeConverter.StandardValuesCollection defaultenGenerateTags;
      /// <summary>
      /// Builds the cached list on first call; GetStandardValues returns this cache, so it is null
      /// until this method has run once.
      /// </summary>
      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
        if (defaultenGenerateTags == null)
        {
          // Enum.GetValues returns members in numeric order, giving {"Standard Tags", "Office
          // Style Names"}.
          defaultenGenerateTags = new TypeConverter.StandardValuesCollection(
                                                Enum.GetValues(typeof(enGenerateTagsUsing))
                                                    .Cast<enGenerateTagsUsing>()
                                                    .Select(x => GetDescriptionFromEnum(x))
                                                    .ToArray()
                                  );
        }

        return true;
      }

      // Implementation of GetStandardValuesExclusive, which indicates 
      // whether the strings in the list returned by the 
      // GetStandardValues implementation comprise a complete list.
      // GetStandardValuesExclusive returns false, 
      // indicating that the standard values are not an exhaustive list.
      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
        // The field therefore accepts typed text; text matching no description reaches
        // SetSettingValue and becomes StandardTags, the default of the enum.
        return false;
      }

      // There is no information about the context, 
      // so this method just returns the enGenerateTagsUsing descriptions.
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
        return defaultenGenerateTags;
      }
    }
    #endregion //GenerateTagsConverter

    #region Utilities
    /// <summary>
    /// Finds the enum field named by the value and returns its Description, or the plain name when
    /// there is none: StandardTags gives "Standard Tags", enYesNo.Yes gives "Yes". A value with no
    /// named member makes GetField return null and the chained call throw.
    /// </summary>
    internal static string GetDescriptionFromEnum(Enum value)
    {
      DescriptionAttribute attribute = value.GetType()
        .GetField(value.ToString())
        .GetCustomAttributes(typeof(DescriptionAttribute), false)
        .SingleOrDefault() as DescriptionAttribute;
      return attribute == null ? value.ToString() : attribute.Description;
    }
    /// <summary>
    /// Inverse of GetDescriptionFromEnum with an exact, case-sensitive match: "Office Style Names"
    /// gives OfficeStyleNames, while "office style names" matches nothing and gives default(T),
    /// here StandardTags. Non-enum T throws ArgumentException, and two fields sharing a description
    /// make SingleOrDefault throw.
    /// </summary>
    internal static T GetEnumValueFromDescription<T>(string description)
    {
      Type type = typeof(T);
      if (!type.IsEnum) throw new ArgumentException();

      var field = type.GetFields()
                      .SelectMany(f => f.GetCustomAttributes(typeof(DescriptionAttribute), false),
                                  (f, a) => new { Field = f, Att = a })
                      .Where(a => ((DescriptionAttribute)a.Att).Description == description).SingleOrDefault();
      // GetRawConstantValue returns the constant boxed as the underlying integer type, which
      // unboxes directly to T.
      return field == null ? default(T) : (T)field.Field.GetRawConstantValue();
    }

    /// <summary>
    /// Hashtable keys compare case-sensitively, so only upper-case "H1" to "H12" match; "h1" or "P"
    /// find nothing and read as None.
    /// </summary>
    private void LoadHeadingTags()
    {
      headingTags["H1"] = enHeadingLevel.H1;
      headingTags["H2"] = enHeadingLevel.H2;
      headingTags["H3"] = enHeadingLevel.H3;
      headingTags["H4"] = enHeadingLevel.H4;
      headingTags["H5"] = enHeadingLevel.H5;
      headingTags["H6"] = enHeadingLevel.H6;
      headingTags["H7"] = enHeadingLevel.H7;
      headingTags["H8"] = enHeadingLevel.H8;
      headingTags["H9"] = enHeadingLevel.H9;
      headingTags["H10"] = enHeadingLevel.H10;
      headingTags["H11"] = enHeadingLevel.H11;
      headingTags["H12"] = enHeadingLevel.H12;
    }
    #endregion //Utilities

    #region Events Handlers
    /// <summary>
    /// Enum fields are returned as enum values so the grid offers their members; GENERATETAGSUSING
    /// is returned as its description to suit the string-based converter.
    /// </summary>
    protected void GetSettingValue(object sender, PropertySpecEventArgs e)
    {
      switch (e.Property.InternalName)
      {
        case "KEY":
          e.Value = SET_ProductKey;
          break;
        case "ACTIVATIONKEY":
          e.Value = SET_ActivationKey;
          break;
        case "SERVER":
          e.Value = SET_Server;
          break;
        case "KEEPTRYING":
          e.Value = SET_KeepTrying;
          break;
        case "ISSECURITY":
          e.Value = SET_IsSecurity;
          break;
        case "PRODUCTNAME":
          e.Value = SET_ProductName;
          break;
        case "BUILD":
          e.Value = SET_BuildNumber;
          break;
        case "VERSION":
          e.Value = SET_Version;
          break;
        case "UDATE":
          e.Value = SET_Date;
          break;
        case "UDESCRIPTION":
          e.Value = SET_Description;
          break;
        case "SHOWORDERWARNING":
          e.Value = SET_ShowOrderWarning;
          break;
        case "ORDERPRIORITY":
          e.Value = SET_OrderPriority;
          break;
        case "GENERATETAGSUSING":
          e.Value = GetDescriptionFromEnum(SET_GenerateTagsUsing);
          break;
        case "CHECKFORUPDATES":
          e.Value = SET_CheckForUpdates;
          break;
        case "ENABLECOLORCONTRAST":
          e.Value = SET_EnableColorContrast;
          break;
        case "UPDATETOC":
          e.Value = SET_UpdateTOC;
          break;
        case "SCREENREADERMODE":
          e.Value = SET_ScreenReaderMode;
          break;
        default:
          // A style row's internal name is "_style_" plus the style name; Substring(7) removes the
          // 7-character prefix, so "_style_Heading 1" gives "Heading 1".
          if (e.Property.InternalName.StartsWith("_style_"))
          {
            // find the node in the style mapping
            string str = e.Property.InternalName.Substring(7);
            XmlNode node = xStylesDoc.SelectSingleNode("//map[@style='" + str + "']");
            // When no map element has that style, e.Value is left as the grid supplied it.
            if (node != null)
            {
              string strHeading = node.GetXMLAttributeValue(enMetaTags.PDFTag);
              if (headingTags[strHeading] != null)
                e.Value = (enHeadingLevel)headingTags[strHeading];
              else
                e.Value = enHeadingLevel.None;
            }
          }
          break;
      }
    }
    /// <summary>
    /// Only editable rows have a case; e.Value is cast directly, so it must be the exact enum type
    /// the row declares.
    /// </summary>
    protected void SetSettingValue(object sender, PropertySpecEventArgs e)
    {
      switch (e.Property.InternalName)
      {
        case "SHOWORDERWARNING":
          SET_ShowOrderWarning = (enYesNo)e.Value;
          break;
        case "ORDERPRIORITY":
          SET_OrderPriority = (enOrderPriority)e.Value;
          break;
        case "GENERATETAGSUSING":
          // The row carries description text, so it is mapped back to the enum here; see
          // GetEnumValueFromDescription for unmatched text.
          SET_GenerateTagsUsing = GetEnumValueFromDescription<enGenerateTagsUsing>((string)e.Value);
          break;
        case "CHECKFORUPDATES":
          SET_CheckForUpdates = (enYesNo)e.Value;
          break;
        case "ENABLECOLORCONTRAST":
          SET_EnableColorContrast = (enYesNo)e.Value;
          break;
        case "UPDATETOC":
          SET_UpdateTOC = (enYesNo)e.Value;
          break;
        case "SCREENREADERMODE":
          SET_ScreenReaderMode = (enYesNo)e.Value;
          break;
        case "KEEPTRYING":
          SET_KeepTrying = (enYesNo)e.Value;
          break;
        case "ISSECURITY":
          SET_IsSecurity = (enYesNo)e.Value;
          break;
        default:
          if (e.Property.InternalName.StartsWith("_style_"))
          {
            // find the node in the style mapping
            string str = e.Property.InternalName.Substring(7);
            XmlNode node = xStylesDoc.SelectSingleNode("//map[@style='" + str + "']");
            if (node != null)
            {
              // H3 is stored as "H3", which is also its headingTags key, so a read after a write
              // returns the same level; None is stored as "P".
              string strHeading = ((enHeadingLevel)e.Value == enHeadingLevel.None) ? "P" : e.Value.ToString();
              node.SetXMLAttributeValue(enMetaTags.PDFTag, strHeading);
            }
          }
          break;
      }
    }

    /// <summary>
    /// Nothing is written; edits held in the SET_ fields and xStylesDoc are discarded with the
    /// form.
    /// </summary>
    private void buttonClose_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }
    /// <summary>
    /// Each enum is written as its integer text, e.g. No gives "1" and Reflow gives "1", the same
    /// form the constructor parses with Convert.ToByte. License strings are not written here.
    /// </summary>
    private void buttonSave_Click(object sender, EventArgs e)
    {
      Utilities.SettingFile.SetShowOrderWarning(((int)SET_ShowOrderWarning).ToString());
      Utilities.SettingFile.SetAutomaticUpdate(((int)SET_CheckForUpdates).ToString());
      Utilities.SettingFile.SetColorContrastCheck(((int)SET_EnableColorContrast).ToString());
      Utilities.SettingFile.SetUpdateTOC(((int)SET_UpdateTOC).ToString());
      Utilities.SettingFile.SetScreenReaderMode(((int)SET_ScreenReaderMode).ToString());
      Utilities.SettingFile.SetOrderPriority(((int)SET_OrderPriority).ToString());
      Utilities.SettingFile.SetGenerateTagsUsing(((int)SET_GenerateTagsUsing).ToString());
      Utilities.SettingFile.SetKeepTrying(((int)SET_KeepTrying).ToString());
      Utilities.SettingFile.SetIsSecurity(((int)SET_IsSecurity).ToString());
      // Updates the in-memory values as well, so the running session uses the new choices without
      // rereading the file.
      Utilities.ScreenReaderMode = SET_ScreenReaderMode; // change the dialogue
      Utilities.UpdateTOC = SET_UpdateTOC; // change the dialogue
      Utilities.GenerateTagsUsing = SET_GenerateTagsUsing; // change the setting

      // Style edits exist only in xStylesDoc until this assignment and Save persist them.
      Properties.Settings.Default.StyleMap = xStylesDoc.InnerXml;
      Properties.Settings.Default.Save();
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// With a server configured, offers to clear the server entries; otherwise, to clear the
    /// product key. Either path needs a Yes in the confirmation box before the file is touched.
    /// </summary>
    private void buttonUpgrade_Click(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(SET_Server))
      {
        if (MessageBox.Show("Do you wish to provide a new Server URL?\nNote that this will result in losing your previous Server URL.", "Warning",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
        {
          try
          {
            // remove Server URL
            XmlDocument doc = new XmlDocument();
            string szPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!szPath.EndsWith("\\")) szPath += "\\";
            szPath += @"GarsaNex\PAW\";
            string szSettingsFile = szPath + @"Settings.xml";
            doc.Load(szSettingsFile);
            // SelectSingleNode returns null for a missing node, and the property access then
            // throws NullReferenceException, which the IOException handler does not catch.
            doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Server").InnerText = string.Empty;
            doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Port").InnerText = string.Empty;
            doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ProductVersion").InnerText = string.Empty;
            doc.Save(szSettingsFile);
            MessageBox.Show("You will need to restart CommonLook Office in order to use your New Server URL.", "Information",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Closing a form shown with ShowDialog leaves DialogResult Cancel here, so IsUpgrade
            // is the signal that the file changed.
            this.Close();
            IsUpgrade = true;
          }
          catch (IOException exp)
          {
            // Only IOException is caught; XmlException and missing-node errors go to the caller.
            MessageBox.Show(exp.Message, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
      else
      {
        if (MessageBox.Show("Do you wish to provide a new Product Key?\nNote that this will result in losing your previous Activation Key.", "Warning",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
        {
          try
          {
            // remove old product key
            XmlDocument doc = new XmlDocument();
            string szPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (! szPath.EndsWith("\\")) szPath += "\\";
            szPath += @"GarsaNex\PAW\";
            string szSettingsFile = szPath + @"Settings.xml";
            doc.Load(szSettingsFile);
            // The old key is read before it is blanked so it can be copied to OldKey below.
            XmlNode node = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/Key");
            string oldKey = node.InnerText;
            node.InnerText = string.Empty;
            XmlNode prodNode = doc.DocumentElement.SelectSingleNode("/PAW/Licensing/ProductVersion");
            string oldProduct = prodNode.InnerText;
            prodNode.InnerText = string.Empty;
            // Case-sensitive test: a product name containing "Trial" blanks OldKey, any other name
            // keeps the previous key there; e.g. "Professional" stores it.
            if (!oldProduct.Contains("Trial"))
            {
              doc.DocumentElement.SelectSingleNode("/PAW/Licensing/OldKey").InnerText = oldKey;
            }
            else
            {
              doc.DocumentElement.SelectSingleNode("/PAW/Licensing/OldKey").InnerText = string.Empty;
            }
            doc.Save(szSettingsFile);
            MessageBox.Show("You will need to restart CommonLook Office in order activate your new key.", "Information",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Close();
            IsUpgrade = true;
          }
          catch (IOException exp)
          {
            MessageBox.Show(exp.Message, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }
    #endregion //Events Handlers

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is only set when the designer adds non-control components; the base Dispose
      // handles the child controls.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.propertyGrid = new System.Windows.Forms.PropertyGrid();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.buttonClose = new System.Windows.Forms.Button();
      this.buttonSave = new System.Windows.Forms.Button();
      this.buttonUpgrade = new System.Windows.Forms.Button();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.button1 = new System.Windows.Forms.Button();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.tableLayoutPanel1.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.propertyGrid, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(458, 372);
      this.tableLayoutPanel1.TabIndex = 6;
      // 
      // propertyGrid
      // 
      this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid.Location = new System.Drawing.Point(3, 3);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.Size = new System.Drawing.Size(452, 336);
      this.propertyGrid.TabIndex = 6;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.buttonClose);
      this.flowLayoutPanel1.Controls.Add(this.buttonSave);
      this.flowLayoutPanel1.Controls.Add(this.buttonUpgrade);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 342);
      this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(458, 30);
      this.flowLayoutPanel1.TabIndex = 7;
      // 
      // buttonClose
      // 
      this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonClose.Location = new System.Drawing.Point(380, 3);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(75, 23);
      this.buttonClose.TabIndex = 0;
      this.buttonClose.Text = "&Cancel";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // buttonSave
      // 
      this.buttonSave.Location = new System.Drawing.Point(299, 3);
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.Size = new System.Drawing.Size(75, 23);
      this.buttonSave.TabIndex = 1;
      this.buttonSave.Text = "&OK";
      this.buttonSave.UseVisualStyleBackColor = true;
      this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
      // 
      // buttonUpgrade
      // 
      this.buttonUpgrade.Location = new System.Drawing.Point(12, 3);
      this.buttonUpgrade.Name = "buttonUpgrade";
      this.buttonUpgrade.Size = new System.Drawing.Size(281, 23);
      this.buttonUpgrade.TabIndex = 2;
      this.buttonUpgrade.Text = "Upgrade CommonLook Office edition";
      this.buttonUpgrade.UseVisualStyleBackColor = true;
      this.buttonUpgrade.Visible = false;
      this.buttonUpgrade.Click += new System.EventHandler(this.buttonUpgrade_Click);
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.ColumnCount = 1;
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel2.Controls.Add(this.button1, 0, 1);
      this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 2;
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel2.Size = new System.Drawing.Size(200, 100);
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // button1
      // 
      this.button1.Dock = System.Windows.Forms.DockStyle.Right;
      this.button1.Location = new System.Drawing.Point(99, 23);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(98, 74);
      this.button1.TabIndex = 5;
      this.button1.Text = "&Close";
      this.button1.UseVisualStyleBackColor = true;
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid1.Location = new System.Drawing.Point(3, 3);
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.Size = new System.Drawing.Size(194, 336);
      this.propertyGrid1.TabIndex = 6;
      // 
      // PropertiesForm
      // 
      this.AcceptButton = this.buttonSave;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.CancelButton = this.buttonClose;
      this.ClientSize = new System.Drawing.Size(458, 372);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PropertiesForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "CommonLook Office Application Preferences";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.PropertyGrid propertyGrid;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.Button buttonSave;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.PropertyGrid propertyGrid1;
    private System.Windows.Forms.Button buttonUpgrade;

    /// <summary>
    /// Set to true only after a confirmed upgrade has saved the settings file.
    /// </summary>
    public bool IsUpgrade { get; private set; }

    /// <summary>
    /// The constructor assigns the bag here; the getter gives null when the grid holds something
    /// other than a PropertyBag.
    /// </summary>
    public PropertyBag Setting
    {
      get => (propertyGrid.SelectedObject as PropertyBag);
      set => propertyGrid.SelectedObject = value;
    }

    /// <summary>
    /// The getter gives null unless the grid's selected-object array is a PropertyBag array at run
    /// time.
    /// </summary>
    public PropertyBag[] Settings
    {
      get => (propertyGrid.SelectedObjects as PropertyBag[]);
      set => propertyGrid.SelectedObjects = value;
    }
  }
}
