/*
 * Connects the add-in to an Office host over COM. The constructor hooks assembly resolution and
 * fixes the thread culture. OnConnection builds the CSCom object that most of the class delegates
 * to, and GetCustomUI supplies the ribbon XML whose callbacks are the public methods below. Ribbon
 * callbacks look up labels, tips and images by control id and show or hide groups according to
 * whether the pane is visible, and button handlers call Invalidate after a change so Office asks
 * again. Other buttons open help, about and settings dialogs or run an update check that connects
 * on a worker thread while the UI thread waits on a shared event. The host and ribbon entry points
 * wrap their work in try/catch, logging failures or showing a generic error box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.LicenseManager;
using GarsaNex.PAW.Common.UpdateManager;
using stdole;
using Button = System.Windows.Forms.Button;
using File = System.IO.File;
using Globals = GarsaNex.PAW.Common.Globals;
using Process = System.Diagnostics.Process;
using TrackBar = System.Windows.Forms.TrackBar;

namespace PAW_Addin
{
    /// <summary>
    ///   The object for implementing an Add-In.
    /// </summary>
    [Guid("8CC8E124-4ED0-4653-80D5-72996C600FEB"), ProgId("PAW_Addin.Connect")]
    public class Connect : IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility
    {
        #region var

        /// <summary>
        /// Set by OnLoad and null until Office loads the ribbon. Handlers call Invalidate on it so
        /// Office re-runs getVisibleState, GetLabel and GetImage after the pane opens or closes.
        /// </summary>
        private IRibbonUI PAWRibbon;
        /// <summary>
        /// Created in OnConnection and left null if the settings check there fails. Ribbon
        /// callbacks and buttons delegate pane state, settings and shutdown to it. The task pane
        /// factory and shutdown handlers check it for null first.
        /// </summary>
        protected CSCom cSCom;
        private object applicationObject;
        private object addInInstance;

        /// <summary>
        /// Stays UNKNOWN until OnConnection asks cSCom for the host type. It selects the Word,
        /// PowerPoint or Excel variant of labels, tips and help pages; UNKNOWN falls back to the
        /// generic resource or an empty url.
        /// </summary>
        private Globals.enOfficeAppType appType = Globals.enOfficeAppType.UNKNOWN;
        /// <summary>
        /// Auto-reset event shared by every update check: the worker thread sets it when
        /// ConnectServer ends, and WaitOne consumes the signal, which leaves it unsignaled for the
        /// next check.
        /// </summary>
        private readonly AutoResetEvent mWaitForThread = new AutoResetEvent(false);

        #endregion

        /// <summary>
        ///   Implements the constructor for the Add-In object.
        /// </summary>
        public Connect()
        {
            CommonLogManager.GetLogger().Info(">Connect");

            // The resolve handler is hooked before Office calls OnConnection. Referenced
            // assemblies that fail the normal probe can then be loaded from the registry folder by
            // the time OnConnection first touches them.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += currentDomain_AssemblyResolve;

            // The culture is pinned to en-US with a period as the decimal separator, so number
            // formatting and parsing on this thread do not follow the user's regional settings.
            // Only the current thread is changed.
            System.Globalization.CultureInfo cultureInfoObject = new System.Globalization.CultureInfo("en-US");
            cultureInfoObject.NumberFormat.NumberDecimalSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfoObject;

            CommonLogManager.GetLogger().Info("<Connect");
        }

        /// <summary>
        /// Resolves a failed assembly load by looking the simple name up in this assembly's
        /// reference list and loading the matching DLL from the "VerifiersLocation" folder in the
        /// registry. The name is everything before the first comma, so a full name like "Foo,
        /// Version=…" matches a reference named "Foo".
        /// </summary>
        private Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Stays empty unless a referenced assembly matches, and the empty value is the signal
            // to return null.
            var path = "";

            // Example: a request for "Foo, Culture=neutral" gives the simple name "Foo". A
            // reference whose full name starts with "Foo," matches, and the loop builds the path
            // of Foo.dll in the registry folder. Requests for assemblies this one does not
            // reference fall through with no registry access.
            foreach (var assembly in Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                                             .Where(assembly => assembly.FullName.Substring(0, assembly.FullName.IndexOf(","))
                                                                 == new AssemblyName(args.Name).Name))
            {
                path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\GarsaNex\\PAW").GetValue("VerifiersLocation").ToString();

                // A trailing backslash is added only when missing, so a folder value of "Dir" or
                // "Dir\" both yield "Dir\Foo.dll".
                if (!path.EndsWith("\\")) path += "\\";

                path += new AssemblyName(args.Name).Name + ".dll";
                break;
            }

            // If no referenced assembly matched, the load is left to others.
            return path == "" ? null : Assembly.LoadFrom(path);
        }

        /// <summary>
        ///   Implements the OnLoad method of the IRibbonExtensibility interface.
        ///   Receives the loaded Ribbon XML.
        /// </summary>
        /// <param name="ribbon"></param>
        public void OnLoad(IRibbonUI ribbon)
        {
            try
            {
                // The ribbon is kept here for the Invalidate calls in the button handlers and is
                // also handed to cSCom, so both hold the same ribbon object.
                PAWRibbon = ribbon;
                cSCom.setRibbonControl(PAWRibbon);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In OnLoad");
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        ///   Implements the OnConnection method of the IDTExtensibility2 interface.
        ///   Receives notification that the Add-In is being loaded.
        /// </summary>
        /// <param name="application">Root object of the host application.</param>
        /// <param name="connectMode">Describes how the Add-In is being loaded.</param>
        /// <param name="addInInst">Object representing this Add-In.</param>
        /// <param name="custom"></param>
        public void OnConnection(Object application, ext_ConnectMode connectMode, Object addInInst, ref Array custom)
        {
            try
            {
                // When the settings resource reports ERROR, the method returns before cSCom and
                // appType are set, and the user sees the reinstall message.
                if (ResourceManager.ApplicationVersion == "ERROR")
                {
                    TopMostMessageBoxEx.Show("Settings file is corrupt, Please reinstall CommonLook Office",
                                             "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // cSCom is built here, before Office calls CTPFactoryAvailable and OnLoad, which
                // both pass objects on to it.
                applicationObject = application;
                addInInstance = addInInst;
                cSCom = new CSCom();
                cSCom.initialize(applicationObject);
                appType = cSCom.GetOfficeApplicationType(application);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In OnConnection");
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        ///   Implements the OnDisconnection method of the IDTExtensibility2 interface.
        ///   Receives notification that the Add-In is being unloaded.
        /// </summary>
        /// <param name="disconnectMode">Describes how the Add-In is being unloaded.</param>
        /// <param name="custom"></param>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            CommonLogManager.GetLogger().Info("CLO35512: >OnDisconnection, disconnectMode=" + disconnectMode);

            try
            {
                // When the host closes, OnBeginShutdown has already called Shutdown, so it can be
                // reached a second time here. When the add-in alone is unloaded, only this call
                // runs.
                if (cSCom != null)
                    cSCom.Shutdown();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In OnDisconnection");
                ErrorLogger.LogException(ex);
            }
            CommonLogManager.GetLogger().Info("CLO35512: <OnDisconnection");
        }

        /// <summary>
        ///   Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        ///   Receives notification that the collection of Add-Ins has changed.
        /// </summary>
        /// <param name="custom"></param>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        ///   Implements the OnStartupComplete method of the IDTExtensibility2 interface.
        ///   Receives notification that the host application has completed loading.
        /// </summary>
        /// <param name="custom"></param>
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        ///   Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
        ///   Receives notification that the host application is being unloaded.
        /// </summary>
        /// <param name="custom"></param>
        public void OnBeginShutdown(ref Array custom)
        {
            CommonLogManager.GetLogger().Info("CLO35512: >OnBeginShutdown");

            try
            {
                if (cSCom != null)
                    cSCom.Shutdown();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In OnBeginShutdown");
                ErrorLogger.LogException(ex);
            }

            CommonLogManager.GetLogger().Info("CLO35512: <OnBeginShutdown");
        }

        /// <summary>
        ///Sent by the HostApplicationCTPs object to provide your code with a reference to an ICTPFactory object that you use to create custom task panes.
        /// </summary>
        /// <param name="CTPFactoryInst"></param>
        public void CTPFactoryAvailable(ICTPFactory CTPFactoryInst)
        {
            try
            {
                // The null check covers the case where OnConnection returned early on a corrupt
                // settings file and left cSCom unset.
                if (cSCom != null)
                    cSCom.setCTPFactory(CTPFactoryInst);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In CTPFactoryAvailable");
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        ///Implements the GetCustomUI method of the IRibbonExtensibility interface
        /// </summary>
        /// <param name="RibbonID"></param>
        /// <returns></returns>
        public string GetCustomUI(string RibbonID)
        {
            string strRibbonFileName = "";
            try
            {
                // This mirrors OnConnection's early return: with no cSCom, empty XML keeps Office
                // from loading the tabs and calling the callbacks that rely on it.
                if (ResourceManager.ApplicationVersion == "ERROR")
                {
                    return "";
                }

                // Every callback name in this XML (onLoad, GetLabel, getVisibleState, GetImage and
                // the onAction handlers) must match a public method of this class, or Office
                // reports a ribbon error. The built-in print preview groups are hidden while the
                // pane is open, and the PAW groups are added to that tab. Both tabs use their own
                // button ids, ending in 1 or 2, because ribbon ids must be unique, and the Id switches below list both
                // forms. The print preview update button calls ButtonCLOCheckUpdatesClicked, which
                // skips the license check, while the PAW tab's button calls
                // ButtonCheckUpdatesClicked.
                strRibbonFileName = @"<?xml version=""1.0"" encoding=""UTF-8""?><customUI xmlns=""http://schemas.microsoft.com/office/2006/01/customui"" onLoad=""OnLoad"">   <ribbon>       <officeMenu>           <splitButton idMso=""FilePrintMenu"">               <menu>                   <toggleButton idMso=""FilePrintPreview"" onAction=""OnToggelPrintPreview"" getVisible=""getVisibleState"" />               </menu>           </splitButton>       </officeMenu>       <tabs>           <tab idMso=""TabPrintPreview"" label='CommonLook Office' >               <group idMso=""GroupPrintPreviewPrint"" getVisible=""getVisibleState"" />               <group idMso=""GroupPrintPreviewPageSetup"" getVisible=""getVisibleState"" />               <group idMso=""GroupPrintPreviewPreview"" getVisible=""getVisibleState"" />               <group idMso=""GroupZoom"" getVisible=""getVisibleState"" />               <group id=""PAWPrintPreviewTabGroup"" getLabel=""GetLabel"" getVisible=""getVisibleState"">                   <button id=""ClosePAW"" onAction=""ButtonClosePAWClicked"" getLabel=""GetLabel"" showImage=""true"" getSupertip=""GetSupertip"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWPreferences1"" onAction=""ButtonPAWSettingClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>               <group id=""PAWHelpTabGroup"" getLabel=""GetLabel"" getVisible=""getVisibleState"">                   <button id=""btnGuide1"" onAction=""ButtonPAWGuideClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWOverview1"" onAction=""ButtonPAWOverview"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWAbout1"" onAction=""ButtonPAWAbout"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>              <group id=""PAWUpdateTabGroup"" getLabel=""GetLabel"">                   <button id=""btnCheckUpdates"" onAction=""ButtonCLOCheckUpdatesClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>           </tab>           <tab id=""PAWTab"" getLabel=""GetLabel"">               <group id=""PAWGroup"" getLabel=""GetLabel"">                   <button id=""btnStartPAW"" onAction=""ButtonStartPawClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWPreferences2"" onAction=""ButtonPAWSettingClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>               <group id=""PAWHelpGroup"" getLabel=""GetLabel"">                   <button id=""btnGuide2"" onAction=""ButtonPAWGuideClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWOverview2"" onAction=""ButtonPAWOverview"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>                   <button id=""btnPAWAbout2"" onAction=""ButtonPAWAbout"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>              <group id=""PAWUpdateGroup"" getLabel=""GetLabel"">                   <button id=""btnCheckUpdates2"" onAction=""ButtonCheckUpdatesClicked"" getLabel=""GetLabel"" getSupertip=""GetSupertip"" showImage=""true"" size=""large"" getImage=""GetImage""/>               </group>           </tab>       </tabs>   </ribbon></customUI>";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In GetCustomUI");
                ErrorLogger.LogException(ex);
            }
            return strRibbonFileName;
        }

        /// <summary>
        /// Implements the method invoked by the IRibbonX element to fetch the label of a control from the resources
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetLabel(IRibbonControl control)
        {
            try
            {
                // Example: in Word with the pane open, btnStartPAW gets LBL_ClosePAW_Word, the
                // same label as ClosePAW, so the start button reads as a close button. With the
                // pane closed it falls through to LBL_btnStartPAW. For an UNKNOWN host none of the
                // three branches return, and the generic key is used.
                if ((control.Id == "btnStartPAW" && cSCom.IsPAWVisible()) || control.Id == "ClosePAW")
                {
                    if (appType == Globals.enOfficeAppType.Word) return ResourceManager.GetString("LBL_ClosePAW_Word");
                    else if (appType == Globals.enOfficeAppType.PowerPoint)
                        return ResourceManager.GetString("LBL_ClosePAW_PowerPoint");
                    else if (appType == Globals.enOfficeAppType.Excel)
                        return ResourceManager.GetString("LBL_ClosePAW_Excel");
                }

                // Guide labels are keyed by id and host, so btnGuide1 in PowerPoint reads
                // LBL_btnGuide1_PowerPoint. An UNKNOWN host falls through to LBL_btnGuide1.
                if (control.Id == "btnGuide2" || control.Id == "btnGuide1")
                {
                    if (appType == Globals.enOfficeAppType.Word)
                        return ResourceManager.GetString("LBL_" + control.Id + "_Word");
                    else if (appType == Globals.enOfficeAppType.PowerPoint)
                        return ResourceManager.GetString("LBL_" + control.Id + "_PowerPoint");
                    else if (appType == Globals.enOfficeAppType.Excel)
                        return ResourceManager.GetString("LBL_" + control.Id + "_Excel");
                }
                // Every other control reads LBL_ plus its id, such as LBL_btnPAWAbout2. On an
                // exception the failure is logged and an empty label returned.
                return ResourceManager.GetString("LBL_" + control.Id);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In GetLabel");
                ErrorLogger.LogException(ex);
            }
            return "";
        }
        /// <summary>
        /// Implements the method invoked by the IRibbonX element to fetch the description of a control from the resources
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetDescription(IRibbonControl control)
        {
            try
            {
                // Keys follow the pattern DSC_ plus the control id, such as DSC_btnPAWAbout1. An
                // exception yields an empty string.
                return ResourceManager.GetString("DSC_" + control.Id);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In GetDescription");
                ErrorLogger.LogException(ex);
            }
            return "";
        }
        /// <summary>
        /// Implements the method invoked by the IRibbonX element to fetch the supertip of a control from the resources
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetSupertip(IRibbonControl control)
        {
            try
            {
                // Same scheme as GetLabel with the TIP_ prefix: btnGuide2 in Excel reads
                // TIP_btnGuide2_Excel, and other ids read TIP_ plus the id. There is no
                // pane-visible swap here, so btnStartPAW keeps TIP_btnStartPAW in both states.
                if (control.Id == "btnGuide2" || control.Id == "btnGuide1")
                {
                    if (appType == Globals.enOfficeAppType.Word)
                        return ResourceManager.GetString("TIP_" + control.Id + "_Word");
                    else if (appType == Globals.enOfficeAppType.PowerPoint)
                        return ResourceManager.GetString("TIP_" + control.Id + "_PowerPoint");
                    else if (appType == Globals.enOfficeAppType.Excel)
                        return ResourceManager.GetString("TIP_" + control.Id + "_Excel");
                }
                return ResourceManager.GetString("TIP_" + control.Id);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In GetSupertip");
                ErrorLogger.LogException(ex);
            }
            return "";
        }
        /// <summary>
        /// IRibbonControl OnAction handler.
        /// Called when the Print Preview tab is selected/unselected
        /// or when the user leaves Print Preview.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="pressed"> is true when the user presses the
        /// Print Preview control and false when the user clicks away from
        /// Print Preview.
        /// </param>
        /// <param name="cancelDefault"></param>
        public void OnToggelPrintPreview(IRibbonControl control, bool pressed, ref bool cancelDefault)
        {
            try
            {
                // Only the built-in FilePrintPreview toggle is handled. Entering print preview
                // closes the pane, and Invalidate makes Office re-query getVisibleState so the
                // built-in groups return. Setting cancelDefault to false lets the normal preview
                // command still run.
                if (control.Id == "FilePrintPreview")
                {
                    PAWRibbon.Invalidate();
                    cSCom.closePAW();
                    cancelDefault = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In OnToggelPrintPreview");
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Implements the method invoked by the IRibbonX element
        /// to fetch each controls visibility value.
        /// During OnLoad the method is called with each control with the exceptions of the buttons.
        /// </summary>
        /// <param name="control">The IRibbonControl of the ribbon.</param>
        /// <returns>Returns the visible attribute value for the control.</returns>
        public bool getVisibleState(IRibbonControl control)
        {
            try
            {
                // The two sets are exclusive: while the pane is visible, the added groups show and
                // the built-in print preview groups and toggle hide. When the pane is closed, the
                // reverse holds.
                switch (control.Id)
                {
                    case "PAWPrintPreviewTabGroup":
                    case "PAWHelpTabGroup":
                        return cSCom.IsPAWVisible();
                    case "FilePrintPreview":
                    case "GroupPrintPreviewPrint":
                    case "GroupPrintPreviewPageSetup":
                    case "GroupPrintPreviewPreview":
                    case "GroupZoom":
                        return (!cSCom.IsPAWVisible());

                    case "mnuStartPAW":
                        return true;

                    // Any id not listed is hidden. Controls without getVisible in the XML, such as
                    // the update groups and all buttons, do not reach this method.
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In getVisibleState");
                ErrorLogger.LogException(ex);
            }

            // Reached only after an exception, which hides the control.
            return false;
        }
        /// <summary>
        /// Activate the PAW task pane
        /// </summary>
        /// <param name="control"> IRibbonControl control</param>
        public void ButtonStartPawClicked(IRibbonControl control)
        {
            try
            {
                // The second Invalidate, after the toggle, makes Office re-query GetLabel,
                // GetImage and getVisibleState, so the button text, icon and groups match the new
                // pane state.
                PAWRibbon.Invalidate();
            
                // The same button opens or closes the pane, depending on cSCom's current state.
                if (cSCom.IsPAWVisible())
                {
                    cSCom.closePAW();
                }
                else
                {
                    cSCom.startPAW();
                }

                PAWRibbon.Invalidate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In ButtonStartPawClicked");
                ErrorLogger.LogException(ex);
            }
        }

        public void ButtonPAWAbout(IRibbonControl control)
        {
            try
            {
                // Unlike the settings and pane handlers, failures here are logged and also shown
                // to the user as the generic minor error.
                AboutForm portal = new AboutForm();
                portal.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private bool IsWin64Emulator(Process process)
        {
            bool retVal;

            // The version test gates the native call: Windows 5.0 yields false without calling
            // IsWow64Process, while 5.1 and any major version above 5 call it. The result is true
            // only when the call succeeds and reports a 32-bit process running on 64-bit Windows.
            return ((Environment.OSVersion.Version.Major > 5)
                  || ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1))) &&
                 NativeMethods.IsWow64Process(process.Handle, out retVal) && retVal;
        }

        public void SetPermissions(string vPath)
        {
            // The rule is added to the file's existing ACL, which is then written back, so earlier
            // entries stay. It grants full control to the account named Everyone.
            FileSecurity fileSecurity = File.GetAccessControl(vPath);
            // Set the new access settings.  
            fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.FullControl,  AccessControlType.Allow));
            File.SetAccessControl(vPath, fileSecurity);
        }

        /// <summary>
        /// Created lazily by the LicenseManager property and reused for every later license check.
        /// </summary>
        private GarsaNex.PAW.Common.LicenseManager.LicenseManager licenseManager;


        private GarsaNex.PAW.Common.LicenseManager.LicenseManager LicenseManager
        {
            get
            {
                if (licenseManager == null)
                {
                    // Built on first access with the same two arguments that CheckForUpdates
                    // passes to CLOUpdateManager.
                    licenseManager = new GarsaNex.PAW.Common.LicenseManager.LicenseManager("PAW", "01000");
                }
                return licenseManager;
            }
        }

        public void ButtonCLOCheckUpdatesClicked(IRibbonControl control)
        {
            try
            {
                // Any running process whose name contains the updater's name blocks a new check,
                // so a second update run is not started. The user is told, and nothing else
                // happens.
                foreach (var process in Process.GetProcesses())
                {
                    if (process.ProcessName.Contains("CLOUpdate"))
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("UpdateProcessRunning"),
                            ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1);
                        return;
                    }
                }

                CheckForUpdates();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // An aborted thread is ignored without a message. Exceptions whose message
                // contains "canceled" count as a cancel by the user, so only other failures are
                // logged and shown as the generic error.
                if (!e.Message.Contains("canceled"))
                {
                    ErrorLogger.LogException(e);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
            }
        }

        public void ButtonCheckUpdatesClicked(IRibbonControl control)
        {
            try
            {
                // A failed license check ends the handler here, before the process scan and any
                // contact with the update server.
                if (!LicenseManager.CheckNewLicense()) return;

                foreach (var process in Process.GetProcesses())
                {
                    if (process.ProcessName.Contains("CLOUpdate"))
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("UpdateProcessRunning"),
                            ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1);
                        return;
                    }
                }

                CheckForUpdates();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // Same filtering as the other update handler: aborts and "canceled" messages stay
                // silent.
                if (!e.Message.Contains("canceled"))
                {
                    ErrorLogger.LogException(e);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
            }
        }

        public void CheckForUpdates()
        {
            // Progress moves in fixed steps: 0 on show, 10 once the update manager is built, 50
            // after the server connection, and 100 once availability is known.
            DownloadProgressIndicatorForm downloadProgressIndicatorForm = new DownloadProgressIndicatorForm();
            downloadProgressIndicatorForm.Show(); // 0%

            bool wolkenbergError = false;
            var updateManager = new CLOUpdateManager("PAW", "01000", true, ref wolkenbergError);
            // An error flag set by the CLOUpdateManager constructor skips every step and goes
            // straight to the final Close.
            if (!wolkenbergError)
            {
                downloadProgressIndicatorForm.SetProgressValue(10); // 10%
                var isError = false;
                // ConnectServer runs on a separate thread, but WaitOne blocks the calling UI
                // thread until it finishes. The form therefore does not repaint during the
                // connect.
                new Thread(() =>
                {
                    // Making the thread a background thread keeps a connect still in progress from
                    // holding the process open when it exits.
                    Thread.CurrentThread.IsBackground = true;
                    try
                    {
                        updateManager.ConnectServer(ref isError); // 50%
                    }
                    catch (Exception e)
                    {
                        ErrorLogger.LogException(e);
                        // isError is captured by the lambda, so a thrown exception reaches the
                        // waiting thread the same way as an error reported through ConnectServer's
                        // ref argument.
                        isError = true;
                    }
                    finally
                    {
                        // Set in finally so WaitOne returns even when ConnectServer throws;
                        // without it the UI thread would wait forever.
                        mWaitForThread.Set();
                    }
                }).Start();

                mWaitForThread.WaitOne();

                // isError is read only after WaitOne, so the worker has finished writing it.
                if (!isError)
                {
                    downloadProgressIndicatorForm.SetProgressValue(50); // 50%
                    downloadProgressIndicatorForm.SetDetails("Check for Updates...");
                    if (updateManager.UpdatesAvailable())
                    {
                        downloadProgressIndicatorForm.SetProgressValue(100); // 100%

                        // When the dialog returns true, the progress form is closed before
                        // DownloadUpdate runs. When it returns false, nothing is downloaded and
                        // the form closes at the end.
                        if (updateManager.DisplayUpdatesDialog())
                        {
                            downloadProgressIndicatorForm.Close();
                            updateManager.DownloadUpdate();
                        }
                    }
                    else
                    {
                        downloadProgressIndicatorForm.SetProgressValue(100); // 100%

                        MessageBox.Show(ResourceManager.GetString("NoUpdatesAvailable"),
                            ResourceManager.GetString("ApplicationTitle"), MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                }
            }
            // Also reached when the constructor's error flag is set or the connect fails, so the
            // progress form closes even when no dialog was shown.
            downloadProgressIndicatorForm.Close();
        }

        public void ButtonPAWOverview(IRibbonControl control)
        {
            try
            {
                string url = "";
                string title = "CommonLook Office Overview";
                // Word and PowerPoint open an online manual page, and Excel opens a local help
                // file under the VerifiersLocation folder. For an UNKNOWN host the url stays
                // empty, and the form still opens with it.
                if (appType == Globals.enOfficeAppType.Word)
                {
                     url = "https://manuals.vendor.example/resources/manuals/office-global-access-for-ms-word/";
                }
                else if (appType == Globals.enOfficeAppType.PowerPoint)
                {
                     url = "https://manuals.vendor.example/resources/manuals/office-global-access-for-ms-powerpoint/";
                }
                else if (appType == Globals.enOfficeAppType.Excel)
                {
                    url = RegistryUtility.GetValue("VerifiersLocation") + @"help/Excel/paw_overview.htm";
                }

                InformationForm portal = new InformationForm(title, url);
                portal.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        public void ButtonPAWGuideClicked(IRibbonControl control)
        {
            try
            {
                string url = "";
                string title = "";
                // Same host choice as ButtonPAWOverview, but the title also varies by host. For
                // UNKNOWN, both title and url stay empty.
                if (appType == Globals.enOfficeAppType.Word)
                {
                    url = "https://manuals.vendor.example/user-guide-office-word/accessibility-guidelines-for-ms-word/";
                    title = "Guidelines to Accessible Word Documents";
                }
                else if (appType == Globals.enOfficeAppType.PowerPoint)
                {
                    url = "https://manuals.vendor.example/user-guide-office-powerpoint/accessibility-guidelines-for-ms-powerpoint/";
                    title = "Guidelines to Accessible PowerPoint Documents";
                }
                else if (appType == Globals.enOfficeAppType.Excel)
                {
                    url = RegistryUtility.GetValue("VerifiersLocation") + @"help/Excel/excel_access_guidelines.htm";
                    title = "Guidelines to Accessible Excel Documents";
                }
                InformationForm portal = new InformationForm(title, url);
                portal.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        public void ButtonPAWSettingClicked(IRibbonControl control)
        {
            try
            {
                // Errors here are only logged; no message is shown to the user.
                cSCom.ShowSetting();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In ButtonPAWSettingClicked");
                ErrorLogger.LogException(ex);
            }
        }

        private void OfficeActivate()
        {
            // The null-conditional call does nothing while Globals.CONVERTER is unset.
            Globals.CONVERTER?.OfficeActivate();
        }

        public void ButtonClosePAWClicked(IRibbonControl control)
        {
            try
            {
                // The ribbon is invalidated so getVisibleState brings back the built-in print
                // preview groups once the pane is closed. OfficeActivate then runs through
                // Globals.CONVERTER.
                PAWRibbon.Invalidate();
                cSCom.closePAW();
                OfficeActivate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In ButtonClosePAWClicked");
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// This method is invoked by the IRibbonX element
        /// as part of the GetCustomUI XML Callback to obtain
        /// the image of a button. The embedded image resource
        /// is converted to an IPictureDisp through the use of
        /// ConvertImage.Convert
        /// </summary>
        /// <param name="control">IRibbonControl</param>
        public IPictureDisp GetImage(IRibbonControl control)
        {
            try
            {
                // Several ids share one file: both update buttons and both settings buttons use
                // Properties.ico. btnStartPAW switches to the close icon while the pane is open,
                // matching its label in GetLabel.
                string strResourceName = "?";

                switch (control.Id)
                {
                    case "ClosePAW": strResourceName = "CloseWebster.ico"; break;
                    case "btnStartPAW": strResourceName = cSCom.IsPAWVisible() ? "CloseWebster.ico" : "CLOfficePDF.ico"; break;
                    case "btnPAWPreferences1":
                    case "btnPAWPreferences2": strResourceName = "Properties.ico"; break;
                    case "btnGuide1":
                    case "btnGuide2": strResourceName = "accessibility_guide.png"; break;
                    case "btnPAWOverview1":
                    case "btnPAWOverview2": strResourceName = "WebsterGuide.ico"; break;
                    case "btnPAWAbout1":
                    case "btnPAWAbout2": strResourceName = "Webster.ico"; break;
                    case "btnCheckUpdates":
                    case "btnCheckUpdates2": strResourceName = "Properties.ico"; break;
                    default: break;
                }

                System.Drawing.Image image;
                Assembly officeAssembly = Assembly.GetExecutingAssembly();
                System.IO.Stream img = null;
                // Manifest resource names carry a namespace and folder prefix, so matching is by
                // suffix: Properties.ico matches a name like X.Resources.Properties.ico. The
                // leading dot stops it from matching a longer file name that ends in the same
                // text, and the first match wins.
                foreach (var resourceName in officeAssembly.GetManifestResourceNames())
                {
                    if (resourceName.EndsWith("." + strResourceName))
                    {
                        img = officeAssembly.GetManifestResourceStream(resourceName);
                        break;
                    }
                }
                // With no matching resource, null is returned without logging, and the control
                // gets no image.
                if (img == null) return null;
                image = new System.Drawing.Bitmap(img);
                return ConvertImage.Convert(image);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogMessage("In GetImage");
                ErrorLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// AxHost is subclassed only to reach its protected static GetIPictureDispFromPicture. The
        /// private constructor with a null class id is never called, so the class is never
        /// instantiated.
        /// </summary>
        private sealed class ConvertImage : System.Windows.Forms.AxHost
        {
            private ConvertImage()
                : base(null)
            {
            }

            public static IPictureDisp Convert(System.Drawing.Image image)
            {
                // The cast turns the COM picture object from AxHost into the IPictureDisp type
                // that the ribbon's getImage callback returns.
                return (IPictureDisp)(System.Windows.Forms.AxHost.GetIPictureDispFromPicture(image));
            }
        }
    }
}
