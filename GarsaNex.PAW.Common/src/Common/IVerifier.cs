using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    /// <summary>How a checkpoint takes part in Next/Previous navigation (a verifier's BrowseMode setting).</summary>
    public enum VerifierBrowseMode
    {
        Always,
        OnlyIfApplicable,
        Never,
        AlwaysStop,
        AlwaysSkip
    }

    /// <summary>What the verification panel asks of a checkpoint.</summary>
    public interface IVerifier
    {
        VerifierInformation VerifierInfo { get; set; }
        string FilesLocation { get; set; }
        VerifierContainer.VerifierParent VerifierParent { get; set; }
        void Initialize(XmlDocManager verificationData);
        bool IsApplicable { get; }
        bool IsExist { get; }
        object SettingObject { get; }
        void SetWorkingArea(Control workingArea);
        bool Activate(bool reloadData);
        bool Deactivate();
        bool CanDeactivate { get; }
        bool CanAffectOtherVerifier { get; }
        bool NextTask();
        bool PreviousTask();
    }
}
