/*
 * Holds process-wide static state: the active document converter, the license type, an ID counter,
 * flags about the open document and status callbacks. AppType, AppVersion and PageCount are all
 * read through CONVERTER, so CONVERTER must be assigned before any of them is used. LicenseType
 * drives IsTrial and GetActivationType, which turn the integer codes from LicenseKeyTypes into a
 * flag and display text. MapSystemColorToHex turns a colour value, either a system colour code or
 * an ARGB integer, into a six-digit hex string.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;

namespace GarsaNex.PAW.Common
{
    #region Attributes
    /// <summary>
    /// Tags a class with the application type it converts for. It can only be applied to classes,
    /// and the value is set once in the constructor and exposed read-only through Type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConverterAttribute : Attribute
    {
        private Globals.enOfficeAppType _Type;
        public ConverterAttribute(Globals.enOfficeAppType T)
        {
            _Type = T;
        }

        public Globals.enOfficeAppType Type { get { return _Type; } }
    }
    #endregion

    // Static global type
    public static class Globals
    {
        #region Fields
        /// <summary>
        /// Shared converter behind AppType, AppVersion and PageCount. Each of those dereferences
        /// it, so reading them while it is null throws NullReferenceException.
        /// </summary>
        public static IDocumentConverter CONVERTER;
        public static log4net.LogManager PAWLogManager;
        public static SHA1CryptoServiceProvider shaM = new SHA1CryptoServiceProvider();
        public static ASCIIEncoding encoding = new ASCIIEncoding();
        /// <summary>
        /// Holds one of the integer codes from LicenseKeyTypes. The starting value -1 equals
        /// LicenseKeyTypes.NOT_SPECIFIED, so until it is set IsTrial is false and GetActivationType
        /// falls to its default branch.
        /// </summary>
        public static int LicenseType = -1;

        /// <summary>
        /// Backing counter shared by AutoID and CurrentID. It starts at 0, so the first AutoID read
        /// returns 1.
        /// </summary>
        private static int _id = 0;

        #endregion

        // Event handler delegate for status update events.
        public static VerifierBase.StatusListener StatusEvent = null;
        // Event handler delegate for busy update events.
        public static VerifierBase.BusyListener BusyEvent = null;

        #region Enumerations
        /// <summary>
        /// Application kinds reported through the converter's SupportedApp and carried by
        /// ConverterAttribute. The members take 0 to 3 in declaration order, with UNKNOWN as 3.
        /// </summary>
        public enum enOfficeAppType
        {
            Word,
            PowerPoint,
            Excel,
            UNKNOWN
        }

        // System colour codes as used by Office documents.
        private enum SystemColorConstants
        {
            /// <summary>
            /// Codes run from int.MinValue up to int.MinValue + 24, that is 0x80000000 through
            /// 0x80000018. An int in that range is treated as a system colour; any other value goes
            /// through Color.FromArgb.
            /// </summary>
            vbScrollBars = int.MinValue,
            vbDesktop = int.MinValue + 1,
            vbActiveTitleBar = int.MinValue + 2,
            vbInactiveTitleBar = int.MinValue + 3,
            vbMenuBar = int.MinValue + 4,
            vbWindowBackground = int.MinValue + 5,
            vbWindowFrame = int.MinValue + 6,
            vbMenuText = int.MinValue + 7,
            vbWindowText = int.MinValue + 8,
            vbTitleBarText = int.MinValue + 9,
            vbActiveBorder = int.MinValue + 10,
            vbInactiveBorder = int.MinValue + 11,
            vbApplicationWorkspace = int.MinValue + 12,
            vbHighlight = int.MinValue + 13,
            vbHighlightText = int.MinValue + 14,
            vbButtonFace = int.MinValue + 15,
            vbButtonShadow = int.MinValue + 16,
            vbGrayText = int.MinValue + 17,
            vbButtonText = int.MinValue + 18,
            vbInactiveCaptionText = int.MinValue + 19,
            vb3DHighlight = int.MinValue + 20,
            vb3DDKShadow = int.MinValue + 21,
            vb3DLight = int.MinValue + 22,
            vbInfoText = int.MinValue + 23,
            vbInfoBackground = int.MinValue + 24
        }
        #endregion

        #region Properties

        public static string LastAuthor { get; set; }
        public static bool IsClosed { get; set; }
        /// <summary>True while the open document came from the SDK (.docx) path; PowerPoint leaves it false.</summary>
        public static bool IsSDKDocx { get; set; }

        /// <summary>
        /// Reading AutoID increments _id before returning it, so every read yields a new value:
        /// from 0, successive reads give 1, 2, 3. Setting it to 5 makes the next read return 6. Use
        /// CurrentID to look at the value without advancing it.
        /// </summary>
        public static int AutoID
        {
            get
            {
                _id++;
                return _id;
            }
            set { _id = value; }
        }

        /// <summary>
        /// Returns the last value handed out by AutoID, or the last value assigned to it, without
        /// changing the counter.
        /// </summary>
        public static int CurrentID { get { return _id; } }

        // Gets or sets the selected radio button.
        public static string SelectedRadioButton { get; set; }

        // Gets a value indicating whether current license is of professional version.
        public static bool IsProfessional
        {
            // Returns true whatever LicenseType holds.
            get
            {
                return true;
            }
        }

        // Gets a value indicating whether current license is trial version.
        public static bool IsTrial
        {
            // True only for the eight TRIAL_KEY_* codes. Purchase codes, NOT_SPECIFIED and any
            // other integer give false.
            get { return LicenseType == LicenseKeyTypes.TRIAL_KEY_PROFESSIONALPLUS ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_PROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_STANDARDPLUS ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_STANDARD ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_OFFICEPROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_OFFICESTANDARD ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_WORDPROFESSIONAL ||
                 LicenseType == LicenseKeyTypes.TRIAL_KEY_WORDSTANDARD; }
        }

       

        public static bool IsForOffice
        {
            // Like IsProfessional, this returns a fixed true and does not consult LicenseType.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Turns LicenseType into display text from the resource strings. Each trial code gets the
        /// same text as its purchase counterpart plus the suffix " (Subscription)". For example,
        /// LicenseType 13 (TRIAL_KEY_WORDPROFESSIONAL) gives the WORDPROFESSIONAL text followed by
        /// " (Subscription)", while -1 or any unlisted value gives the NOT_SPECIFIED text.
        /// </summary>
        public static string GetActivationType
        {
            get
            {
                string ret = string.Empty;
                switch (LicenseType)
                {
                    case LicenseKeyTypes.PURCHASE_KEY_OFFICEPROFESSIONAL:
                        ret = Properties.Resources.OFFICEPROFESSIONAL;
                        break;
                    case LicenseKeyTypes.TRIAL_KEY_OFFICEPROFESSIONAL:
                        ret = Properties.Resources.OFFICEPROFESSIONAL + " (Subscription)";
                        break;
                    // These four purchase codes, STANDARDPLUS included, share the WORDPROFESSIONAL
                    // text. The matching group of four trial codes below does the same with the
                    // suffix added.
                    case LicenseKeyTypes.PURCHASE_KEY_PROFESSIONALPLUS:
                    case LicenseKeyTypes.PURCHASE_KEY_WORDPROFESSIONAL:
                    case LicenseKeyTypes.PURCHASE_KEY_PROFESSIONAL:
                    case LicenseKeyTypes.PURCHASE_KEY_STANDARDPLUS:
                        ret = Properties.Resources.WORDPROFESSIONAL;
                        break;
                    case LicenseKeyTypes.TRIAL_KEY_PROFESSIONALPLUS:
                    case LicenseKeyTypes.TRIAL_KEY_WORDPROFESSIONAL:
                    case LicenseKeyTypes.TRIAL_KEY_PROFESSIONAL:
                    case LicenseKeyTypes.TRIAL_KEY_STANDARDPLUS:
                        ret = Properties.Resources.WORDPROFESSIONAL + " (Subscription)";
                        break;
                    case LicenseKeyTypes.PURCHASE_KEY_OFFICESTANDARD:
                        ret = Properties.Resources.OFFICESTANDARD;
                        break;
                    case LicenseKeyTypes.TRIAL_KEY_OFFICESTANDARD:
                        ret = Properties.Resources.OFFICESTANDARD + " (Subscription)";
                        break;
                    // Both the Word standard and the plain standard purchase codes show the
                    // WORDSTANDARD text, and their two trial codes below add the suffix.
                    case LicenseKeyTypes.PURCHASE_KEY_WORDSTANDARD:
                    case LicenseKeyTypes.PURCHASE_KEY_STANDARD:
                        ret = Properties.Resources.WORDSTANDARD;
                        break;
                    case LicenseKeyTypes.TRIAL_KEY_WORDSTANDARD:
                    case LicenseKeyTypes.TRIAL_KEY_STANDARD:
                        ret = Properties.Resources.WORDSTANDARD + " (Subscription)";
                        break;
                    default:
                        ret = Properties.Resources.NOT_SPECIFIED;
                        break;
                }
                return ret;
            }
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Tells which application is being used.
        /// </summary>

        public static enOfficeAppType AppType
        {
            // Delegates to the converter's SupportedApp, so the answer follows whichever converter
            // is currently assigned to CONVERTER.
            get { return CONVERTER.SupportedApp; }
        }

        /// <summary>
        /// Gets name and version of the application being used.
        /// </summary>

        public static string AppVersion
        {
            get { return CONVERTER.AppVersion; }
        }

        /// <summary>
        /// Passes the converter's page count straight through; no value is cached here.
        /// </summary>
        public static int PageCount
        {
            get { return CONVERTER.PageCount; }
        }

        public static string TempDocName { get; set; }
        #endregion

        #region Color Mapping
        /// <summary>
        /// Resolves the int to a Color first, then formats only R, G and B as two uppercase hex
        /// digits each. Alpha is therefore dropped, and the result is always six characters.
        /// </summary>
        public static string MapSystemColorToHex(int color)
        {
            Color newColor = SystemColors.Window;

            switch (color)
            {
                // The 25 system codes map to the current system colours, so the output for them
                // depends on the display settings at the time of the call.
                case (int)SystemColorConstants.vbScrollBars:
                    newColor = SystemColors.ScrollBar; break;
                case (int)SystemColorConstants.vbDesktop:
                    newColor = SystemColors.Desktop; break;
                case (int)SystemColorConstants.vbActiveTitleBar:
                    newColor = SystemColors.ActiveCaption; break;
                case (int)SystemColorConstants.vbInactiveTitleBar:
                    newColor = SystemColors.InactiveCaption; break;
                case (int)SystemColorConstants.vbMenuBar:
                    newColor = SystemColors.MenuBar; break;
                case (int)SystemColorConstants.vbWindowBackground:
                    newColor = SystemColors.Window; break;
                case (int)SystemColorConstants.vbWindowFrame:
                    newColor = SystemColors.WindowFrame; break;
                case (int)SystemColorConstants.vbMenuText:
                    newColor = SystemColors.MenuText; break;
                case (int)SystemColorConstants.vbWindowText:
                    newColor = SystemColors.WindowText; break;
                case (int)SystemColorConstants.vbTitleBarText:
                    newColor = SystemColors.ActiveCaptionText; break;
                case (int)SystemColorConstants.vbActiveBorder:
                    newColor = SystemColors.ActiveBorder; break;
                case (int)SystemColorConstants.vbInactiveBorder:
                    newColor = SystemColors.InactiveBorder; break;
                case (int)SystemColorConstants.vbApplicationWorkspace:
                    newColor = SystemColors.AppWorkspace; break;
                case (int)SystemColorConstants.vbHighlight:
                    newColor = SystemColors.Highlight; break;
                case (int)SystemColorConstants.vbHighlightText:
                    newColor = SystemColors.HighlightText; break;
                case (int)SystemColorConstants.vbButtonFace:
                    newColor = SystemColors.ButtonFace; break;
                case (int)SystemColorConstants.vbButtonShadow:
                    newColor = SystemColors.ButtonShadow; break;
                case (int)SystemColorConstants.vbGrayText:
                    newColor = SystemColors.GrayText; break;
                case (int)SystemColorConstants.vbButtonText:
                    newColor = SystemColors.ControlText; break;
                case (int)SystemColorConstants.vbInactiveCaptionText:
                    newColor = SystemColors.InactiveCaptionText; break;
                case (int)SystemColorConstants.vb3DHighlight:
                    newColor = SystemColors.ButtonHighlight; break;
                case (int)SystemColorConstants.vb3DDKShadow:
                    newColor = SystemColors.ControlDark; break;
                case (int)SystemColorConstants.vb3DLight:
                    newColor = SystemColors.ControlLight; break;
                case (int)SystemColorConstants.vbInfoText:
                    newColor = SystemColors.InfoText; break;
                case (int)SystemColorConstants.vbInfoBackground:
                    newColor = SystemColors.Info; break;
                // Any other int is read as ARGB bytes: 0x00FF8000 gives R=FF, G=80, B=00 and
                // returns "FF8000". Negative values outside the 25 system codes also take this
                // path, with their top byte becoming alpha.
                default:
                    newColor = Color.FromArgb(color);
                    break;
            }
            return newColor.R.ToString("X2") + newColor.G.ToString("X2") + newColor.B.ToString("X2");
        }
        #endregion
    }
}
