/*
 * Declares the descriptive record for a verifier and a class-level attribute that tags a plugin
 * class with its PluginType.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    #region Verifier information
    public struct VerifierInformation
    {
        public string Name;
        public string Caption;
        public string HelpFile;
        public string Instructions;
        public string ShortName;
        public string Details;

        /// <summary>
        /// Name and ShortName are replaced by empty strings when null; the other four fields are
        /// stored as given, null included. A default(VerifierInformation) skips this constructor
        /// and leaves all six fields null.
        /// </summary>
        public VerifierInformation(string name, string caption, string helpFile, string instructions, string shortName, string details)
        {
            if (name != null)
            {
                Name = name;
            }
            else
            {
                Name = "";
            }
            
            Caption = caption;
            HelpFile = helpFile;
            Instructions = instructions;
            if (shortName != null)
            {
                ShortName = shortName;
            }
            else
            {
                ShortName = "";
            }
            Details = details;
        }
    }
    #endregion

    #region Run information attributes
    // Attribute type for runnable plugin
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        /// <summary>
        /// Set once in the constructor and exposed only through the read-only Type property.
        /// </summary>
        private PluginType _Type;
        public PluginAttribute(PluginType T)
        {
            _Type = T;
        }

        public PluginType Type { get { return _Type; } }
    }
    #endregion

}
