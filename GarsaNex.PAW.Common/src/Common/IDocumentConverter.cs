using System;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// What the add-in, the panel and the converter factory ask of a document converter
    /// (WordConverter, PowerPointConverter).
    /// </summary>
    public interface IDocumentConverter
    {
        /// <summary>
        /// SupportedApp is the only member that says which Office application this converter
        /// serves.
        /// </summary>
        Globals.enOfficeAppType SupportedApp { get; }
        string AppVersion { get; }
        int PageCount { get; }
        /// <summary>
        /// This is the one settable property, so the caller can hand the host application to the
        /// converter.
        /// </summary>
        object OfficeApplicationObject { get; set; }
        object ActiveOfficeWindow { get; }
        string DocName { get; }
        string DocPath { get; }
        bool IsPAWView { get; }
        bool AllVerifiersPassed { get; }
        bool AllTablesVerified { get; }
        bool DocumentChanged { get; }
        bool InternalEMFProcessing { get; }
        event EventHandler CloseEvent;
        event EventHandler OpenEvent;
        /// <summary>
        /// The application is typed as object, so this interface names no Office interop type.
        /// </summary>
        bool IsSupportedApplication(object app);
        /// <summary>
        /// The error is passed by ref so a failed check can return its message along with false.
        /// </summary>
        bool ValidateDocument(ref string error);
        void Initialize();
        void SwitchToPAWView();
        void RestoreUserView();
        void OfficeActivate();
        void PrePDFGeneration(ProgressDialog pd);
        void TagDocument(ProgressDialog pd);
        void GeneratePDF(string pdfFileName, object fixedFormatObject, ProgressDialog pd);
        void PostPDFGeneration(ProgressDialog pd);
        string GetDocumentHash();
        bool InvalidateDocumentCash();
        void ResetVerificationData();
        void ResetDocumentToClose();
        void CleanUpGlobalDocumentData();
        void CloseDocument();
        bool IsEditing();
        void SaveOfficeDoc(bool versionChange);
    }
}
