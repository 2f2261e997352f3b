/*
 * Decides whether the product may run, using one of two licensing schemes. The first is a locally
 * checked activation key tied to checksums of this machine's processor, disk and MAC address. The
 * second registers with and connects to a concurrent-license server over a duplex net.tcp WCF
 * channel. CheckNewLicense is the entry point: it reads keys and server settings from an XML
 * settings file, picks an activation type, and prompts through dialogs for anything missing. Trial
 * keys carry a day count and a tick timestamp that are mirrored in an encoded .bin file, and each
 * trial check rewrites both. WinForms timers keep the server session alive, retry a lost server
 * and wait for a free concurrent seat, while a thread-pool timer adds active minutes to the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using GarsaNex.PAW.Common;
using System.ServiceModel;
using GarsaNex.PAW.Common.ClientService;
using Client = GarsaNex.PAW.Common.ClientService.Client;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using System.ServiceModel.Channels;
using GarsaNex.PAW.Common.Properties;
using static GarsaNex.PAW.Common.PropertiesForm;



namespace GarsaNex.PAW.Common.LicenseManager
{
    /// <summary>
    /// Holds per-instance connection, timer and activation state, plus static hardware checksums
    /// and license type that are shared by every instance in the process.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// Length every product key must have; prompts, IsActivated and the internet request all
        /// rely on this width.
        /// </summary>
        public static int KEY_SIZE = 10;
        /// <summary>
        /// Width of the leading checksum on an activation key; GetLicenseType reads the two type
        /// characters right after it.
        /// </summary>
        public static int CHECKSUM_SIZE = 5;
        /// <summary>
        /// Width of the type-plus-period field after the checksum: two type characters, then a
        /// four-character day count at offset CHECKSUM_SIZE + 2.
        /// </summary>
        public static int KEYTYPE_SIZE = 6;
        /// <summary>
        /// Width of the strings produced by the single-argument GetChecksum, which is how each
        /// hardware id is stored.
        /// </summary>
        public static int MAC_CHECKSUM_SIZE = 14;

        /// <summary>
        /// 5 + 6 + 14 + 10 = 35, the same minimum length that ValidateActivationKey enforces;
        /// GetTrialPeriod returns -1 for anything shorter.
        /// </summary>
        public static int ACTIVATION_CODE_SIZE = CHECKSUM_SIZE + KEYTYPE_SIZE + MAC_CHECKSUM_SIZE + KEY_SIZE;

        /// <summary>
        /// Cached license code. -1 means not yet known, and ConnectToServer can also store the
        /// server's value here, where -2 triggers the binding/security mismatch message in
        /// CheckNewLicense.
        /// </summary>
        public static int _LicenseType = -1;
        private static string _productTitle = "";
        private static string _workingDirectory = ""; 
        /// <summary>
        /// Initialize overwrites this with a full path under the common application data folder
        /// before any read or write.
        /// </summary>
        private static string _expiryBinFile = "NCProduct.bin";
        private static string _itemNumber = "";
        /// <summary>
        /// Set to true when the last ActivateProduct call used the internet path and false when it
        /// used email.
        /// </summary>
        private static bool activateByInternt = false;

        /// <summary>
        /// Hardware checksums filled by SystemInfo. They are static, but Initialize clears them, so
        /// every new LicenseManager recomputes them.
        /// </summary>
        private static string sProcessorId;
        private static string sDiskId;
        private static string sMac;
        private bool _evaluationNoticeGiven;
        /// <summary>
        /// True between a successful ActivateProduct (or a settings flag saying so) and the end of
        /// the next CheckLicenseTrial; it switches CalculateTrailInActivationcodeAndBinFile into
        /// its recalculation branch.
        /// </summary>
        private bool _justActivated;
        /// <summary>
        /// Stops Reconnect from logging the same failure every minute; reset to true once a
        /// reconnect succeeds.
        /// </summary>
        private bool _DisplayError;
        /// <summary>
        /// True only when the settings' IsSecurity value parses as 0; then the client identity sent
        /// to the server is AES-encrypted.
        /// </summary>
        private bool isSecurity;
        private XmlSettingDocument settingFile;
        private string settingsFilePath;
        /// <summary>
        /// Persists across calls, including the recursive calls CheckNewLicense makes, so a branch
        /// that sets it steers the next pass.
        /// </summary>
        private ActivationType activationType;
        /// <summary>
        /// Minimum number of hardware-id segment matches ValidateActivationKey requires. It starts
        /// at 1, and SystemInfo raises it by one for each id the hardware reader reports as "0".
        /// </summary>
        private int nValidatedAllowed;
        /// <summary>
        /// Days left on the server license as reported by Connect; a negative value means expired,
        /// and null means the server sent none.
        /// </summary>
        private int? remainDays;

        private DuplexChannelFactory<IClientServer> channel;
        private IClientServer serverClient;
        private Client client;
        /// <summary>
        /// Static flag that PingToConnect sets once a retried connection succeeds; CheckNewLicense
        /// reads it after the waiting dialog closes.
        /// </summary>
        private static bool resultOfTryConnect;

        /// <summary>
        /// Lazily builds the duplex channel factory and proxy, rebuilding them when there is none
        /// or the factory is faulted. If the settings lack a usable address or numeric port, it
        /// returns whatever proxy was created last, which is null on first use.
        /// </summary>
        private IClientServer ServerClient
        {
            get
            {

                // A faulted factory cannot be reused in WCF, so it is aborted and replaced rather
                // than reopened.
                if (channel == null || (channel != null && channel.State == CommunicationState.Faulted))
                {
                    if (channel != null)
                        channel.Abort();

                    string serverAddress;
                    string port;
                    int portNumber;
                    if (SettingFile != null && SettingFile.GetServerAddress(out serverAddress) &&
                        !string.IsNullOrEmpty(serverAddress) &&
                        serverAddress.Trim().Length != 0 && SettingFile.GetPort(out port) &&
                        int.TryParse(port, out portNumber))
                    {
                        string errorMessage = string.Empty;
                        try
                        {

                            string uri = string.Empty;
                            InstanceContext context = new InstanceContext(new ServerCallBackHandler(this));
                            if (serverAddress.Contains("::"))
                            {
                                uri = string.Format("net.tcp://[{0}]:{1}/Client", serverAddress, portNumber);
                            }
                            else
                            {
                                uri = string.Format("net.tcp://{0}:{1}/Client", serverAddress, portNumber);
                            }

                            // Uses no transport security. Receive and reliable-session inactivity
                            // timeouts are three minutes, so the one-minute keep-alive ticks fall
                            // well inside them.
                            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                            binding.ReceiveTimeout = new TimeSpan(0, 3, 0);
                            if (binding.ReliableSession != null) // Mono's NetTcpBinding has none
                                binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 3, 0);
                            // The instance context wraps a ServerCallBackHandler given this
                            // manager, so server-to-client calls on the duplex channel reach this
                            // object.
                            channel = new DuplexChannelFactory<IClientServer>(context, binding, new EndpointAddress(uri));

                            serverClient = channel.CreateChannel();
                        }
                        catch (System.Exception ex)
                        {
                            // The error is shown to the user and then rethrown, so callers such as
                            // RegisterToServer still see the failure.
                            MessageBox.Show(ex.Message);
                            throw ex;
                        }
                    }

                }

                return serverClient;
            }
        }
        /// <summary>
        /// Builds the identity sent to the server once per instance and caches it. Disconnect
        /// clears it, so the next access re-reads the settings and the IP address.
        /// </summary>
        private Client Client
        {
            get
            {
                if (client == null)
                {
                    string step = string.Empty;
                    try
                    {
                        HardwareInfo hwInfo = new HardwareInfo();

                        string serverAddress;
                        SettingFile.GetServerAddress(out serverAddress);
                        // Requests the local IPv6 address when the server address looks like IPv6,
                        // so both ends use the same address family.
                        string ipAddress = hwInfo.GetIPAddress(serverAddress.Contains("::"));

                        string data = string.Empty;
                        SettingFile.GetIsSecurity(out data);
                        byte secureLicense = 1;
                        // A missing or non-numeric IsSecurity value counts as 1, so the plain,
                        // unencrypted identity is the default.
                        if (!byte.TryParse(data, out secureLicense)) secureLicense = 1;
                        isSecurity = secureLicense == 0;
                        // In secure mode both the machine name and the IP go through
                        // Encrypt.EncryptString, and Comment is set to "Secure". CheckNewLicense
                        // clears that comment after a -2 mismatch.
                        client = !isSecurity ? new Client() {
                            Name = System.Environment.MachineName, 
                            IpAddress = ipAddress,                          
                        } : new Client() {
                                Name = Encrypt.EncryptString(System.Environment.MachineName),
                                IpAddress = Encrypt.EncryptString(ipAddress),
                                Comment = "Secure"
                        };
                        step = "Retrieving hardware information";
                        
                    }
                    catch (System.Exception ex)
                    {
                        ErrorLogger.LogMessage(step);
                        ErrorLogger.LogException(ex);
                        throw ex;
                    }

                }

                return client;
            }
        }
        /// <summary>
        /// Returns the cached static code when set. Otherwise it derives the code from the stored
        /// activation key, and returns -1 without caching when the settings hold no product key. A
        /// known code is also copied into Globals.LicenseType.
        /// </summary>
        public int LicenseType
        {
            get
            {
                if (_LicenseType != -1)
                {
                    return _LicenseType;
                }

                if (SettingFile != null)
                {
                    string productKey;
                    if (SettingFile.GetProductKey(out productKey))
                    {
                        string activationKey;
                        if (SettingFile.GetActivationKey(out activationKey))
                        {
                            _LicenseType = GetLicenseType(activationKey);
                        }
                    }
                    else
                    {
                        return -1;
                    }

                }
                if (_LicenseType != -1)
                {
                    Globals.LicenseType = _LicenseType;
                }

                return _LicenseType;
            }
        }
        /// <summary>
        /// This is a System.Timers timer, so OnTimedEvent runs on a thread-pool thread. The three
        /// WinForms timers below tick on the UI thread that created them.
        /// </summary>
        private System.Timers.Timer isActiveTimer = new System.Timers.Timer();
        private System.Windows.Forms.Timer keepAliveTimer;
        private System.Windows.Forms.Timer serverCheckerTimer;
        private System.Windows.Forms.Timer pingToConnectTimer;
        private bool isServerDown;
        private string clientName;
        private string oldActivationKey;



        /// <summary>
        /// Created on first access from the product title and settings path. Disconnect sets the
        /// field to null, so later calls reload the file.
        /// </summary>
        public XmlSettingDocument SettingFile
        {
            get
            {
                if (settingFile == null)
                {
                    settingFile = new XmlSettingDocument(_productTitle, SettingsFilePath);
                }
                return settingFile;
            }
        }

        /// <summary>
        /// Resolves to the common application data folder plus GarsaNex\PAW\Settings.xml, adding a
        /// backslash first when the folder path lacks one.
        /// </summary>
        public string SettingsFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(settingsFilePath))
                {
                    string apddatafolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    if (!apddatafolder.EndsWith("\\"))
                    {
                        apddatafolder += "\\";
                    }
                    apddatafolder += "GarsaNex\\PAW\\";
                    settingsFilePath = apddatafolder + "Settings.xml";
                }
                return settingsFilePath;
            }
        }
        public static string ExpiryBinFile
        {
            get
            {
                return _expiryBinFile;
            }
        }

        /// <summary>
        /// Constructor for License Manager class
        /// </summary>
        /// <param name="productName">Product Name</param>
        /// <param name="productItemNo">Product Item Number</param>
        public LicenseManager(string productName, string productItemNo)
        {
            // Initialize must run before SystemInfo because it clears the static ids, and
            // SystemInfo only fills ids that are empty. The three timers are created and wired
            // here but not started; each ticks once a minute once started.
            nValidatedAllowed = 1;
            _productTitle = productName;
            _itemNumber = productItemNo;
            Initialize();
            SystemInfo();
            _DisplayError = true;
            keepAliveTimer = new Timer();
            keepAliveTimer.Interval = 60000; // one minute interval
            keepAliveTimer.Tick += new EventHandler(KeepAlive);
            serverCheckerTimer = new Timer();
            serverCheckerTimer.Interval = 60000;
            serverCheckerTimer.Tick += new EventHandler(Reconnect);
            pingToConnectTimer = new Timer();
            pingToConnectTimer.Interval = 60000;
            pingToConnectTimer.Tick += new EventHandler(PingToConnect);
        }

        /// <summary>
        /// Points the expiry file at a fixed .bin name in the same GarsaNex\PAW folder as the
        /// settings, replacing the short default name.
        /// </summary>
        private void Initialize()
        {
            string apddatafolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!apddatafolder.EndsWith("\\"))
            {
                apddatafolder += "\\";
            }
            _expiryBinFile = apddatafolder + "GarsaNex\\PAW\\NCCommonLook Office1.bin";
            sProcessorId = string.Empty;
            sDiskId = string.Empty;
            sMac = string.Empty;
        }

        /// <summary>
        /// Main license check. It returns true when a valid key or a server seat is obtained, and
        /// false after telling the user why not. Exceptions are logged with the current step text
        /// and rethrown. The ProductKey branch may call this method again after clearing keys, and
        /// the last branch calls it again after prompting, relying on activationType to choose the
        /// path on re-entry.
        /// </summary>
        public bool CheckNewLicense()
        {
            string productKey = string.Empty;
            string oldproductKey = string.Empty;
            string activationKey = string.Empty;
            string serverAddress = string.Empty;
            string serverPort = string.Empty;
            bool result = false;
            string step = "Getting product key";
            string errorMessage = "";
            try
            {
                if (SettingFile != null)
                {
                    SettingFile.GetProductKey(out productKey);
                    SettingFile.GetActivationKey(out activationKey);
                    SettingFile.GetServerAddress(out serverAddress);
                    SettingFile.GetPort(out serverPort);
                    SettingFile.GetClientName(out clientName);

                    // The activation type is only inferred when none is set. Product and
                    // activation keys with no server address mean ProductKey. A product key with
                    // an address and port but no activation key means ConcurrentActivation. Any
                    // other mix clears the locals and falls through to the prompting branch.
                    if (activationType == ActivationType.None)
                    {
                        if (!string.IsNullOrWhiteSpace(productKey) && !string.IsNullOrWhiteSpace(activationKey) && string.IsNullOrWhiteSpace(serverAddress))
                        {
                            activationType = ActivationType.ProductKey;
                        }
                        else if (string.IsNullOrWhiteSpace(activationKey) && !string.IsNullOrWhiteSpace(productKey) &&
                            !string.IsNullOrWhiteSpace(serverAddress) && !string.IsNullOrWhiteSpace(serverPort))
                        {
                            activationType = ActivationType.ConcurrentActivation;
                        }
                        else
                        {
                            activationType = ActivationType.None;
                            productKey = string.Empty;
                            activationKey = string.Empty;
                            serverAddress = string.Empty;
                            serverPort = string.Empty;
                        }
                    }

                    if (activationType == ActivationType.ProductKey)
                    {
                        step = "Checking product key";

                        // A missing key is requested outright. A stored key of the wrong length is
                        // reported first and then requested, and cancelling either prompt ends the
                        // check with false.
                        if (string.IsNullOrEmpty(productKey))
                        {
                            if (!GetProductKeyFromUser(ref productKey, ref step))
                            {
                                return false;
                            }
                        }
                        else if (productKey.Trim().Length != KEY_SIZE)
                        {
                            TopMostMessageBoxEx.Show("Invalid product key in Settings file. Key must be " + Convert.ToString(KEY_SIZE) + " characters long.",
                                "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            if (!GetProductKeyFromUser(ref productKey, ref step))
                            {
                                return false;
                            }
                        }

                        // The previous product key is read so it can be sent along with the new
                        // one during activation and restored if activation fails.
                        SettingFile.GetOldProductKey(out oldproductKey);


                        activationType = ActivationType.ProductKey;

                        step = "retrieving activation key";
                        string step0 = string.Empty;
                        int type;
                        // With no activation key, GetProductKeyFromUser mostly just stores the
                        // already valid key, because it only shows a dialog when the key is
                        // missing or has the wrong length.
                        if (string.IsNullOrEmpty(activationKey))
                        {
                            if (GetProductKeyFromUser(ref productKey, ref errorMessage))
                            {
                                // The type comes from the activation key saved by an earlier
                                // prompting pass. When it is unknown (-1) or one of the listed
                                // codes, the old product key is dropped and not sent in the
                                // activation request.
                                type = GetLicenseType(oldActivationKey);
                                if (type == -1
                                || type == 11
                                || type == 15
                                || type == 30
                                || type == 10
                                || type == 70
                                || type == 50
                                || type == 13
                                || type == 17
                                )
                                {
                                    oldproductKey = string.Empty;
                                }

                                // Trial licenses always activate without an old product key. On
                                // failure, the previous product key (or an empty one) is put back
                                // into the settings.
                                if (!ActivateProduct(Globals.IsTrial ? string.Empty : oldproductKey, productKey, sProcessorId, sDiskId, sMac, ref activationKey, ref errorMessage))
                                {
                                    TopMostMessageBoxEx.Show("Activation failed: " + errorMessage, "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                                    if (string.IsNullOrEmpty(oldproductKey))
                                    {
                                        SettingFile.SetProductKey(string.Empty);
                                    }
                                    else
                                    {
                                        SettingFile.SetProductKey(oldproductKey);
                                        SettingFile.SetOldProductKey(string.Empty);
                                    }
                                    activationType = ActivationType.None;
                                    return false;
                                }
                                step0 += "Saving activation ..\n";

                                step = "Saving activation information";
                                // The new key is saved before the license type is derived, so the
                                // trial check below and later LicenseType reads see it.
                                SettingFile.SetActivationKey(activationKey);
                                SettingFile.SetClientName(clientName);
                                step = "Checking the type of license";
                                type = GetLicenseType(activationKey);

                                Globals.LicenseType
                                    = VerifierBase.LicenseType = type;
                                SettingFile.SetProductVersion(Globals.GetActivationType);

                                _LicenseType = type;

                                // A freshly activated trial is checked at once. CheckLicenseTrial
                                // also rewrites the stored key with its timestamp and period.
                                if (Globals.IsTrial && !CheckLicenseTrial(productKey, activationKey, ref step))
                                {
                                    TopMostMessageBoxEx.Show(step, "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return false;
                                }
                                result = true;
                            }
                            else
                            {
                                activationType = ActivationType.None;
                                return false;
                            }
                        }
                        else
                        {
                            step0 += "Validating key.. Activation key is " + activationKey + "\n";

                            // A key without ':' is the client-name form, checked against the
                            // product key alone. A key with colons is the hardware form, checked
                            // against this machine's three checksums.
                            bool validity = activationKey.IndexOf(':') == -1 ?
                                ValidateActivationKeyUsingClient(activationKey, productKey)
                                : ValidateActivationKey(activationKey, productKey, sProcessorId, sDiskId, sMac);
                            if (!validity)
                            {
                                step = "Not valid license";
                                TopMostMessageBoxEx.Show(step, "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                activationType = ActivationType.None;
                                return false;
                            }
                            // ValidateActivationKeyUsingClient fills clientName on success, and
                            // that value is persisted here.
                            if (!string.IsNullOrWhiteSpace(clientName))
                            {
                                SettingFile.SetClientName(clientName);
                            }
                            result = true;

                            step = "Checking license type";
                            type = GetLicenseType(activationKey);

                            Globals.LicenseType
                                = VerifierBase.LicenseType = type;

                            if (result && Globals.IsTrial)
                            {
                                // Picks up a "just activated" flag stored in the settings, so a
                                // key activated elsewhere still gets its trial dates recalculated.
                                if (!_justActivated)
                                {
                                    _justActivated = settingFile.IsJustActivated();
                                }
                                step = "Checking trial license";
                                string errorString = string.Empty;
                                // An expired or invalid trial offers reactivation. Both keys are
                                // cleared and the method re-enters, where activationType is still
                                // ProductKey, so the empty product key leads straight to the key
                                // prompt.
                                if (!CheckLicenseTrial(productKey, activationKey, ref errorString))
                                {
                                    result = false;
                                    if (TopMostMessageBoxEx.Show((errorString + "\r Would you like to activate?"), "CommonLook Office Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.Yes)
                                    {
                                        SettingFile.SetProductKey(string.Empty);
                                        SettingFile.SetActivationKey(string.Empty);
                                        result = CheckNewLicense();
                                    }
                                }
                            }
                        }
                    }
                    else if (activationType == ActivationType.ConcurrentActivation)
                    {
                        // The concatenated hardware checksums identify this machine to the server.
                        // The result is null when no connection could be made, false when the
                        // registration limit is reached, and true otherwise.
                        bool? isRegistered = RegisterToServer(sProcessorId + sDiskId + sMac);

                        if (isRegistered.HasValue)
                        {
                            if (isRegistered.Value)
                            {
                                string keepTrying = string.Empty;
                                enYesNo yesNo = enYesNo.Yes;
                                // The KeepTrying value comes from Utilities.SettingFile, not this
                                // instance's file. An empty value counts as 1 (Yes), and a
                                // non-numeric one makes Convert.ToByte throw, which the outer
                                // catch logs and rethrows.
                                if (Utilities.SettingFile.GetKeepTrying(out keepTrying))
                                {
                                    byte val;
                                    if (!string.IsNullOrWhiteSpace(keepTrying))
                                    {
                                        val = Convert.ToByte(keepTrying);
                                    }
                                    else
                                    {
                                        val = 1;
                                    }
                                    yesNo = (enYesNo)val;
                                }
                                bool? isKeepTrying = yesNo == enYesNo.Yes;
                                result = ConnectToServer();
                                SettingFile.SetProductVersion(Globals.GetActivationType);
                                // Waiting for a seat is offered only if keep-trying is on, the
                                // first connect failed, the server reported days remaining, and
                                // the user agrees. The ping timer then retries each minute while
                                // ControlMessage shows a modal message, which ConnectToServer
                                // closes on success.
                                if (isKeepTrying.Value && !result && remainDays.HasValue && remainDays.Value > 0 &&
                                    TopMostMessageBoxEx.Show("The maximum number of concurrent users has been reached for this license,  would you like to keep trying until a license is available?",
                                    "CommonLook Office Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    resultOfTryConnect = false;
                                    pingToConnectTimer.Start();
                                    ControlMessage.ShowMessageBox();
                                    result = resultOfTryConnect;
                                }

                                // A -2 code from the server is reported as a binding/security
                                // mismatch. The channel is dropped so the next ServerClient access
                                // builds a fresh one.
                                if (!result && _LicenseType == -2)
                                {
                                    Client.Comment = string.Empty;
                                    TopMostMessageBoxEx.Show("A binding/security mismatch between the sender and the receiver.", "CommonLook Office Warning",
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    if (channel != null)
                                        channel.Abort();
                                    channel = null;
                                }
                                else if (!result && !isKeepTrying.Value)
                                {
                                    TopMostMessageBoxEx.Show("The maximum number of concurrent users has been reached for this license, please try again.", "CommonLook Office Warning",
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    if (channel != null)
                                        channel.Abort();
                                    channel = null;
                                }
                            }
                            else
                            {
                                TopMostMessageBoxEx.Show("The maximum number of registrations has been reached for this license.", "CommonLook Office Warning",
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                result = false;
                            }
                        }
                        else
                        {
                            TopMostMessageBoxEx.Show("No connection could be made to the licensing server.", "CommonLook Office Warning",
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            result = false;
                        }

                    }
                    else
                    {
                        // With no usable settings, the product-key route is forced. After a key is
                        // entered, the current activation key is kept in oldActivationKey and
                        // blanked, so the re-entry takes the activation path. If that fails, both
                        // keys are restored.
                        activationType = ActivationType.ProductKey;
                        if (!GetProductKeyFromUser(ref productKey, ref step))
                        {
                            if (string.IsNullOrEmpty(oldproductKey))
                            {
                                SettingFile.SetProductKey(string.Empty);
                            }
                            else
                            {
                                SettingFile.SetProductKey(oldproductKey);
                                SettingFile.SetOldProductKey(string.Empty);
                            }
                            return false;
                        }
                        SettingFile.GetActivationKey(out oldActivationKey);
                        SettingFile.SetActivationKey(string.Empty);
                        result = CheckNewLicense();
                        if (!result)
                        {
                            if (string.IsNullOrEmpty(oldproductKey))
                            {
                                SettingFile.SetProductKey(string.Empty);
                            }
                            else
                            {
                                SettingFile.SetProductKey(oldproductKey);
                                SettingFile.SetOldProductKey(string.Empty);
                            }
                            SettingFile.SetActivationKey(oldActivationKey);
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                ErrorLogger.LogMessage(step);
                ErrorLogger.LogException(ex);
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// Keeps the trial period and timestamp inside the activation key consistent with the .bin
        /// record; only the caller's key copy and the files change. After activation, a trial key
        /// looks like: checksum, type, period, ..., then ":" and the activation timestamp in ticks.
        /// </summary>
        private void CalculateTrailInActivationcodeAndBinFile(string productkey, ref string activationkey)
        {
            int lastIndexOf = 0;
            int period = -1;
            if (_justActivated)
            {
                // The online date is preferred when available; DateTime.MaxValue from
                // GetTodayDateTimeOnline means it could not be fetched.
                DateTime dtm = DateTime.Today;
                DateTime dtmOnlie = LicenseManagerImplementation.GetTodayDateTimeOnline();
                if (dtmOnlie != DateTime.MaxValue)
                {
                    dtm = dtmOnlie;
                }

                bool isToUpdateActivationcodePeriodTo = true;
                long ticks = 0;
                DateTime dtmActivationDate = DateTime.MaxValue;
                DateTime dtmTrialExpiryDate = DateTime.MinValue;
                DateTime dtmTimestamp = DateTime.Today;

                // Only a key with exactly three colons carries a trailing timestamp. It is
                // stripped here and re-added below. If the stored tick value is unreadable or
                // later than today, it becomes MaxValue; otherwise the current date is used as the
                // timestamp.
                if (activationkey.Count(ch => ch == ':') == 3)
                {
                    lastIndexOf = activationkey.LastIndexOf(":");
                    dtmTimestamp = long.TryParse(activationkey.Substring(lastIndexOf + 1), out ticks) ?
                        new DateTime(ticks) : DateTime.MaxValue;
                    dtmTimestamp = dtm >= dtmTimestamp ? dtm : DateTime.MaxValue;
                    activationkey = activationkey.Remove(lastIndexOf);
                }
                // An unusable timestamp keeps period at -1 and ticks at 0. The period slot is then
                // rewritten as "-001", which still fills the four characters.
                if (dtmTimestamp == DateTime.MaxValue)
                {
                    ticks = 0;
                }
                else
                {
                    // If the .bin file already holds this product key, the saved expiry,
                    // activation date and three-digit period are read back and compared with the
                    // period in the key.
                    if (CheckIsKeyExistInBinFile(productkey))
                    {
                        string periodInActivationUsingBinFile = string.Empty;
                        dtmTrialExpiryDate = ReadExpiryDate(out dtmActivationDate, out periodInActivationUsingBinFile, productkey);
                        int periodInActivationInteger = int.Parse(activationkey.Substring(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2));


                        // The four-character period in the key (for example "0030") is reformatted
                        // to three digits ("030") to match how WriteExpiryDate stores it.
                        if (periodInActivationInteger.ToString("D3").Equals(periodInActivationUsingBinFile))
                        {
                            // A timestamp inside the saved activation-to-expiry window gives the
                            // whole days left. For example, expiry on the 20th and a timestamp on
                            // the 5th give 15, so the key gets "0015", its timestamp becomes the
                            // 5th, and expiry is recomputed as the 5th plus 15 days.
                            if (dtmActivationDate.Date <= dtmTimestamp.Date &&
                                dtmTimestamp.Date <= dtmTrialExpiryDate.Date)
                            {
                                var timespan = dtmTrialExpiryDate.Date - dtmTimestamp.Date;
                                if (timespan.TotalDays > 0)
                                {
                                    period = (int)Math.Floor(timespan.TotalDays);
                                    ticks = dtmTimestamp.Ticks;
                                    dtmTrialExpiryDate = dtmTimestamp.AddDays(period);
                                }
                            }
                            else
                            {
                                dtmActivationDate = DateTime.MaxValue;
                                dtmTrialExpiryDate = DateTime.MinValue;
                            }
                        }
                        else
                        {
                            // When the key's period differs from the saved one, the key keeps its
                            // own period and the expiry is measured from the timestamp.
                            isToUpdateActivationcodePeriodTo = false;
                            period = int.Parse(activationkey.Substring(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2));
                            dtmTrialExpiryDate = dtmTimestamp.AddDays(period);
                        }
                    }
                    else
                    {
                        // With no record for this key, this is treated as the first activation:
                        // the activation date is the timestamp and the expiry is the timestamp
                        // plus the key's period.
                        isToUpdateActivationcodePeriodTo = false;
                        period = int.Parse(activationkey.Substring(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2));
                        dtmActivationDate = dtmTimestamp;
                        dtmTrialExpiryDate = dtmActivationDate.AddDays(period);
                    }
                }

                if (isToUpdateActivationcodePeriodTo)
                {
                    activationkey = activationkey.Remove(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2);
                    activationkey = activationkey.Insert(CHECKSUM_SIZE + 2, period > 0 ? period.ToString("D4") : period.ToString("D3"));
                }

                // The old five-character checksum is dropped, the timestamp is appended, and a new
                // five-digit checksum over the rest is prefixed. This keeps
                // ValidateActivationKey's checksum test passing after the edit.
                activationkey = activationkey.Substring(5);
                activationkey = activationkey + ":" + ticks.ToString();
                activationkey = GetChecksum(activationkey, 5) + activationkey;
                SettingFile.SetActivationKey(activationkey);

                WriteExpiryDate(dtmTrialExpiryDate.ToString("yyyyMMddHHmmss"), dtmTimestamp.ToString("yyyyMMddHHmmss"), productkey,
                period.ToString("D3"));
            }
            else
            {
                // Outside a fresh activation, a key with no .bin record has everything after its
                // last colon replaced with 18 zeros. In GetTrialPeriod, zero ticks reads as year
                // 1, so a three-colon key then counts as expired. A record with minimum and
                // maximum dates is also written.
                if (!CheckIsKeyExistInBinFile(productkey))
                {
                    lastIndexOf = activationkey.LastIndexOf(":");
                    activationkey = activationkey.Remove(lastIndexOf + 1) + 0.ToString("D18");
                    DateTime dtmMinValue = DateTime.MinValue;
                    WriteExpiryDate(dtmMinValue.ToString("yyyyMMddHHmmss"),
                            DateTime.MaxValue.ToString("yyyyMMddHHmmss"), productkey,
                            period.ToString("D3"));
                }
            }
        }
        /// <summary>
        /// Each hardware id is reduced to the 14-digit form of GetChecksum. A MAC such as
        /// 00:1A:2B:3C:4D:5E loses its colons, is read as hex (112394521950), and its decimal text
        /// is hashed. A null id stays null and is then skipped by ValidateSingleKey.
        /// </summary>
        private void SystemInfo()
        {
            HardwareInfo hwInfo = new HardwareInfo();
            if (string.IsNullOrEmpty(sMac))
            {
                sMac = hwInfo.GetMacID();
                if (sMac != null)
                {
                    nValidatedAllowed = sMac.Equals("0") ? nValidatedAllowed + 1 : nValidatedAllowed;
                    sMac = sMac.Replace(":", "");
                    sMac = Convert.ToString(long.Parse(sMac, System.Globalization.NumberStyles.HexNumber));
                    sMac = GetChecksum(sMac);

                }
            }
            if (string.IsNullOrEmpty(sProcessorId))
            {
                sProcessorId = hwInfo.GetProcessorID();
                if (sProcessorId != null)
                {
                    nValidatedAllowed = sProcessorId.Equals("0") ? nValidatedAllowed + 1 : nValidatedAllowed;
                    sProcessorId = GetChecksum(sProcessorId);
                }
            }
            if (string.IsNullOrEmpty(sDiskId))
            {
                sDiskId = hwInfo.GetDiskID();
                if (sDiskId != null)
                {
                    nValidatedAllowed = sDiskId.Equals("0") ? nValidatedAllowed + 1 : nValidatedAllowed;
                    sDiskId = GetChecksum(sDiskId);
                }
            }
        }

        /// <summary>
        /// Clears the cached client and settings. The channel is aborted and both timers stopped
        /// only while the server is considered up; after SeverStopped, the channel is already null.
        /// </summary>
        public void Disconnect()
        {
            string step = "Disconecting From Server";
            try
            {
                client = null;
                settingFile = null;
                if (channel != null && !isServerDown)
                {
                    channel.Abort();
                    channel = null;
                    StopKeepAliveTimer();
                    StopServerCheckerTimer();
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogger.LogMessage(step);
                ErrorLogger.LogException(ex);
                throw ex;
            }
        }

        private void StopKeepAliveTimer()
        {
            if (keepAliveTimer != null)
            {
                keepAliveTimer.Stop();
            }
        }
        private void StopServerCheckerTimer()
        {
            if (serverCheckerTimer != null)
            {
                serverCheckerTimer.Stop();
            }
        }

        /// <summary>
        /// The loop runs once in practice: an empty address, from cancel or blank input, warns and
        /// returns false, and a non-empty one is saved and returns true.
        /// </summary>
        private bool GetServerFromUser(ref string server, ref string errorMessage)
        {
            bool done = false;

            while (!done)
            {
                errorMessage = "Requesting Server Address";
                server = RequestServerAddress(server);
                if (string.IsNullOrEmpty(server))
                {
                    TopMostMessageBoxEx.Show("You must specify a server Address in order to continue using CommonLook Office.",
                        "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                }
                else if (SettingFile != null)
                {
                    errorMessage = "Selecting the Server node in the settings";
                    SettingFile.SetServerAddress(server);
                    done = true;
                    break;

                }
            }
            return done;
        }

        /// <summary>
        /// A port is only saved when it parses as an integer; cancel, empty or non-numeric input
        /// warns and returns false.
        /// </summary>
        private bool GetPortFromUser(ref string port, ref string errorMessage)
        {
            bool done = false;
            int portNumber = -1;

            while (!done)
            {
                errorMessage = "Requesting Port";
                port = RequestPort(port);
                if (string.IsNullOrEmpty(port) || !int.TryParse(port, out portNumber))
                {
                    TopMostMessageBoxEx.Show("You must specify a port number in order to continue using CommonLook Office.",
                        "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                }
                else if (SettingFile != null)
                {
                    errorMessage = "Selecting the Server node in the settings";
                    SettingFile.SetPort(port);
                    done = true;
                    break;

                }
            }

            return done;
        }
        /// <summary>
        /// A key that is already KEY_SIZE long is saved without any dialog. A wrong-length entry is
        /// reported and the loop asks again, while cancel (an empty key) returns false. The
        /// errorMessage argument receives progress text, not an error.
        /// </summary>
        private bool GetProductKeyFromUser(ref string productKey, ref string errorMessage)
        {
            bool done = false;
            while (!done)
            {
                errorMessage = "Requesting product key";
                if (string.IsNullOrEmpty(productKey) || (productKey.Length != KEY_SIZE))
                {
                    productKey = RequestProductKey(productKey);
                }
                if ((productKey == null) || (productKey == ""))
                {
                    TopMostMessageBoxEx.Show("You must specify a product key in order to continue using CommonLook Office.",
                        "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                }
                else if (productKey.Length != KEY_SIZE)
                {
                    TopMostMessageBoxEx.Show("Invalid key. Key must be " + Convert.ToString(KEY_SIZE) + " characters long.",
                        "CommonLook Office Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                }
                else if (SettingFile != null)
                {
                    errorMessage = "Selecting the key node in the settings";
                    SettingFile.SetProductKey(productKey);
                    done = true;
                    break;
                }
            }
            return done;
        }

        /// <summary>
        /// Cancel also resets activationType to None, so the next CheckNewLicense falls back to
        /// inferring the mode. Empty input re-shows the same dialog until something is entered or
        /// it is cancelled.
        /// </summary>
        public string RequestPort(string port)
        {
            PortForm PortForm = new PortForm(port);
            while (true)
            {
                if (PortForm.ShowDialog() == DialogResult.Cancel)
                {
                    activationType = ActivationType.None;
                    return "";
                }


                string port1 = PortForm.GetPort();
                if (port1.Length != 0)
                {
                    return port1;
                }
                else
                    TopMostMessageBoxEx.Show("Invalid Port. Please re-enter.", "CommonLook Office Warning");
            }
        }

        public string RequestServerAddress(string server)
        {
            ServerAddressForm AddressForm = new ServerAddressForm(server);
            while (true)
            {
                if (AddressForm.ShowDialog() == DialogResult.Cancel)
                {
                    activationType = ActivationType.None;
                    return "";
                }


                string serverAddress = AddressForm.GetServerAddress();
                if (serverAddress.Length != 0)
                {
                    return serverAddress;
                }
                else
                    TopMostMessageBoxEx.Show("Invalid Server Address. Please re-enter.", "CommonLook Office Warning");
            }
        }

        /// <summary>
        /// Same dialog loop as RequestPort, but it returns the raw key without checking its length;
        /// GetProductKeyFromUser checks that.
        /// </summary>
        public string RequestProductKey(string productKey)
        {

            SetLicenseKeyForm KeyForm = new SetLicenseKeyForm(productKey);
            while (true)
            {
                if (KeyForm.ShowDialog() == DialogResult.Cancel)
                {
                    activationType = ActivationType.None;
                    return "";
                }


                string key = KeyForm.GetKey();
                if (key.Length != 0)
                {
                    return key;
                }
                else
                    TopMostMessageBoxEx.Show("Invalid product key. Please re-enter.", "CommonLook Office Warning");
            }
        }

        /// <summary>
        /// Tracking only starts while the stored total is under 25 hours. Integer division makes
        /// 1499 minutes give 24 (start) and 1500 give 25 (skip). Once started, the total is updated
        /// every five minutes.
        /// </summary>
        public void SetTimerIsActive()
        {
            if (SettingFile != null)
            {
                int nNumOfActiveMinutes;
                SettingFile.GetNumOfActiveMinutes(out nNumOfActiveMinutes);
                if ((nNumOfActiveMinutes / 60) <= 24)
                {
                    isActiveTimer.Interval = 300000;
                    isActiveTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
                    isActiveTimer.AutoReset = true;
                    isActiveTimer.Enabled = true;
                    LicenseManagerImplementation.StartStopWatch();
                }
            }
        }

        /// <summary>
        /// Adds the stopwatch's current minutes to the stored total on each elapsed tick, running
        /// on a thread-pool thread.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            if (SettingFile != null)
            {
                int nNumOfActiveMinutes;
                SettingFile.GetNumOfActiveMinutes(out nNumOfActiveMinutes);
                nNumOfActiveMinutes += LicenseManagerImplementation.GetCurrentMinutesStopWatch();
                SettingFile.SetNumOfActiveMinutes(nNumOfActiveMinutes);
            }
        }

        /// <summary>
        /// Uses the same under-25-hours test as SetTimerIsActive, so the stopwatch is only stopped
        /// and saved when it could have been started.
        /// </summary>
        public void StopTimerIsActive()
        {
            if (SettingFile != null)
            {
                int nNumOfActiveMinutes;
                SettingFile.GetNumOfActiveMinutes(out nNumOfActiveMinutes);
                if ((nNumOfActiveMinutes / 60) <= 24)
                {
                    nNumOfActiveMinutes = LicenseManagerImplementation.StopStopWatch(nNumOfActiveMinutes);
                    isActiveTimer.Enabled = false;
                    SettingFile.SetNumOfActiveMinutes(nNumOfActiveMinutes);
                }
            }
        }


        /// <summary>
        /// Hardware-id hash. It seeds with length × 12345678901234, mixes each interior character
        /// with its neighbours, adds the length, and keeps the first 14 digits of the absolute
        /// value. Long arithmetic wraps silently. For "AB" the loop does not run: 24691357802468 +
        /// 2 gives "24691357802470". Null gives "".
        /// </summary>
        protected string GetChecksum(string sStr)
        {
            if (sStr == null)
            {
                return "";
            }

            int nStrSize = sStr.Length;
            long result = nStrSize * 12345678901234L;
            for (int i = 1; i < nStrSize - 1; i++)
            {
                result = result + (sStr[i - 1] * sStr[i + 1] + i * sStr[i] + ((((sStr[i] / i) * sStr[nStrSize - i]) * nStrSize) + result));
            }


            result = result + nStrSize;
            string dataStr = Convert.ToString(Math.Abs(result));
            for (int i = 0; i < 14 - dataStr.Length; i++)
                dataStr = "0" + dataStr;

            dataStr = dataStr.Substring(0, 14);

            return dataStr;
        }

        /// <summary>
        /// Activation-key checksum: the sum of each character code times (index + 2), keeping the
        /// last length digits. For "AB" it is 65×2 + 66×3 = 328, and a result shorter than length
        /// is returned as is, without padding.
        /// </summary>
        private string GetChecksum(string data, int length)
        {
            string result;
            long checksum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                checksum += data[i] * (i + 2);
            }

            result = Convert.ToString(checksum);
            if (result.Length >= length)
                return result.Substring(result.Length - length);
            else
                return result;
        }

        /// <summary>
        /// Rejects null keys and activation keys under 16 characters. The product key must be at
        /// least KEY_SIZE characters, or Substring throws.
        /// </summary>
        protected bool IsActivated(string activationKey, string productKey,
            string sProcessorId, string sDiskId, string sMAC)
        {
            if (productKey == null || activationKey == null || activationKey.Length < 16)
                return false;

            productKey = productKey.Substring(0, KEY_SIZE);

            if (!ValidateActivationKey(activationKey, productKey, sProcessorId, sDiskId, sMAC))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a hardware-form key: at least 35 characters and a matching five-character
        /// checksum (case-insensitive). The data after the checksum must contain two colons,
        /// splitting it into processor, disk and MAC segments; the third also keeps anything after
        /// a later colon. At least nValidatedAllowed segments must match, and each failure shows
        /// its own message.
        /// </summary>
        protected bool ValidateActivationKey(string activationKey, string productKey,
            string sProcessorId, string sDiskId, string sMAC)
        {
            if (activationKey.Length < 35)
            {
                TopMostMessageBoxEx.Show("Invalid activation key size", "CommonLook Office Warning",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }


            string suppliedChecksum;
            suppliedChecksum = activationKey.Substring(0, 5);
            string activationKeyData = activationKey.Substring(5);

            string computedChecksum;
            computedChecksum = GetChecksum(activationKeyData, 5);

            if (computedChecksum.ToLower() != suppliedChecksum.ToLower())
            {
                TopMostMessageBoxEx.Show("Invalid checksum for validation key", "CommonLook Office Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }


            int index;
            index = activationKeyData.IndexOf(':');
            if (index == -1)
            {
                TopMostMessageBoxEx.Show("Invalid validation key format", "CommonLook Office Warning",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            string activationKeyData1;
            activationKeyData1 = activationKeyData.Substring(0, index);

            string activationKeyData2;
            activationKeyData2 = activationKeyData.Substring(index + 1);
            index = activationKeyData2.IndexOf(':');
            if (index == -1)
            {
                TopMostMessageBoxEx.Show("Invalid validation key format", "CommonLook Office Warning",
                     MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            string activationKeyData3;
            activationKeyData3 = activationKeyData2.Substring(index + 1);
            activationKeyData2 = activationKeyData2.Substring(0, index);

            int validations = 0;
            // When all three ids are null, the key is accepted after a notice instead of being
            // matched.
            if ((sProcessorId == null) && (sDiskId == null) && (sMAC == null) && (activationKey != null) && (activationKey.Length > 0))
            {
                TopMostMessageBoxEx.Show("Unable to retrieve any value, passing", "CommonLook Office Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }

            if (ValidateSingleKey(activationKeyData1, productKey, sProcessorId))
            {
                validations++;
            }
            if (ValidateSingleKey(activationKeyData2, productKey, sDiskId))
            {
                validations++;
            }
            if (ValidateSingleKey(activationKeyData3, productKey, sMAC))
            {
                validations++;
            }

            // Can allow for some mismatched computer ids
            if (validations >= nValidatedAllowed)
            {
                return true;
            }
            TopMostMessageBoxEx.Show("Not valid license", "CommonLook Office Warning",
              MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// A segment matches when it starts with its own first six characters followed by, for each
        /// id character, the decimal sum of that character's code and the product key character's
        /// code at the same position. Past the key's end, only the id character's code is used. For
        /// example, id "12" with key "AB" needs "114116" after the prefix. A segment under six
        /// characters makes Substring throw.
        /// </summary>
        protected bool ValidateSingleKey(string sData, string sKey, string sId)
        {
            if ((sData == null) || (sKey == null) || (sId == null))
            {
                return false;
            }

            string part1 = sData.Substring(0, 6);
            string key = "";
            for (int i = 0; i < sId.Length; i++)
            {
                if (i < sKey.Length)
                {
                    key = Convert.ToString(Convert.ToInt32(sId[i]) + Convert.ToInt32(sKey[i]));
                }
                else
                {
                    key = Convert.ToString(Convert.ToInt32(sId[i]));
                }
                part1 += key;
            }

            if (!sData.StartsWith(part1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The system info key sent for activation is the old key (only if exactly 10 characters
        /// after trimming), the product key and the three checksums. It is fetched over the
        /// internet or pasted from email, trimmed at the first "\r" and cut at any ';', then
        /// validated by its colon count. Success marks the instance as just activated.
        /// </summary>
        private bool ActivateProduct(string oldproductKey, string productKey, string sProcessorId, string sDiskId, string sMAC,
            ref string activationKey, ref string sError)
        {
            oldproductKey = oldproductKey.Trim().Length == 10 ? oldproductKey.Trim() : string.Empty;
            string systemInfoKey = oldproductKey + productKey + sProcessorId + sDiskId + sMAC;

            GetActivationKeyForm BuyKeyForm = new GetActivationKeyForm("CommonLook Office");
            DialogResult result = BuyKeyForm.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                sError = "User has canceled the operation. Product was not activated.";
                activationType = ActivationType.None;
                return false;
            }

            // If neither internet nor email is chosen, activationKey keeps its incoming value,
            // which CheckNewLicense passes in empty, so the call fails with "Failed to retrieve".
            if (BuyKeyForm.ActivateByInternet())
            {
                bool isActivated = GetActivationKeyOverInternet(systemInfoKey, ref activationKey);
                activateByInternt = true;
                if (!isActivated)
                {
                    sError = "Failed to connect to GarsaNex Server";
                    activationType = ActivationType.None;
                    return false;
                }
            }

            if (BuyKeyForm.ActivateByEmail())
            {
                ActivateViaEmailForm emailActivation = new ActivateViaEmailForm("CommonLook Office");
                emailActivation.SetSystemKey(systemInfoKey);
                result = emailActivation.ShowDialog();
                activateByInternt = false;
                if (result == DialogResult.Cancel)
                {
                    sError = "User has canceled activation via Email. Product was not activated.";
                    activationType = ActivationType.None;
                    return false;
                }



                activationKey = emailActivation.GetActivationKey();

                if (activationKey != "")
                {
                    // Pasted keys get a "\r" appended so they pass the same first-line extraction
                    // as the internet response.
                    activationKey += "\r";
                }
            }
            if ((activationKey == null) || (activationKey == ""))
            {
                sError = "Failed to retrieve the Activation Key.";
                return false;
            }
            // Validate activation key first
            int index;
            index = activationKey.IndexOf("\r");
            if (index == -1)
            {
                sError = "Invalid CommonLook Office Activation Key\n\r Your system information is:";
                sError = sError + systemInfoKey;
                return false;
            }
            activationKey = activationKey.Substring(0, index);
            activationKey = activationKey.Trim();

            index = activationKey.IndexOf(';');
            if (index != -1)
            {
                activationKey = activationKey.Substring(0, index);
            }
            int nSemiCount = 0;
            foreach (char c in activationKey)
            {
                if (c.Equals(':'))
                {
                    nSemiCount++;
                }
            }

            // No colons means the client-name form, one colon is rejected with message 007, and
            // two or more go on to the hardware check.
            if (nSemiCount == 0)
            {
                if (!ValidateActivationKeyUsingClient(activationKey, productKey))
                {
                    sError = "Invalid CommonLook Office Activation Key\n\r Your system information is:";
                    sError = sError + systemInfoKey;
                    sError = sError + "\n\rMessage Number 006.";

                    return false;
                }
            }
            else if (nSemiCount < 2)
            {
                sError = activationKey + "\n\r";
                sError = sError + "Your System Information Key is: ";
                sError = sError + systemInfoKey;
                sError = sError + "\n\rMessage Number 007.";
                return false;
            }
            // Text after the first comma is treated as an update URL: it is saved to the settings
            // and removed from the key along with all commas.
            if (activationKey.Contains(","))
            {
                string[] url = activationKey.Split(new char[] { ',' });
                if (url.Count() > 1)
                {
                    activationKey = activationKey.Replace(",", "");
                    if (!string.IsNullOrWhiteSpace(url[1]))
                    {
                        activationKey = activationKey.Replace(url[1], "");
                        settingFile.SetUpdateURL(url[1]);
                    }
                }

            }

            if (!ValidateActivationKey(activationKey, productKey, sProcessorId, sDiskId, sMAC))
            {
                sError = "Invalid CommonLook Office Activation Key\n\rYour system information is:\n\r";
                sError = sError + (systemInfoKey);
                return false;
            }
            _evaluationNoticeGiven = false;
            _justActivated = true;
            return true;
        }

        /// <summary>
        /// The client-name form is five checksum characters, then data whose characters 6–15 must
        /// equal the product key and whose remainder is a non-empty client name. clientName is
        /// cleared first, so it only holds a value after a successful match. Data under 16
        /// characters makes Substring throw.
        /// </summary>
        private bool ValidateActivationKeyUsingClient(string activationKey, string productKey)
        {
            clientName = string.Empty;
            string suppliedChecksum;
            suppliedChecksum = activationKey.Substring(0, 5);
            string activationKeyData = activationKey.Substring(5);
            string computedChecksum;
            computedChecksum = GetChecksum(activationKeyData, 5);

            if (computedChecksum.ToLower() != suppliedChecksum.ToLower())
            {
                return false;
            }

            string productkeyFrmActivationKey = activationKeyData.Substring(6, 10);
            string clientNameFrmActivationKey = activationKeyData.Substring(16);
            if (productkeyFrmActivationKey == productKey && !string.IsNullOrEmpty(clientNameFrmActivationKey))
            {
                clientName = clientNameFrmActivationKey;
                return true;
            }

            return false;
        }

        private bool GetActivationKeyOverInternet(string sSysInfo, ref string activationKey)
        {
            try
            {
                // This sets process-wide ServicePointManager state, so TLS 1.2/1.3 and the
                // certificate callback also apply to other HTTP requests in the process. The
                // callback accepts a certificate only when there are no SSL policy errors.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

                ServicePointManager.ServerCertificateValidationCallback =
                    delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };

                // The query is built from the configured base URL, the product item number and the
                // system info key. The whole response body becomes the activation key, and
                // ActivateProduct expects it to contain a "\r".
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.CreateDefault(new Uri(Settings.Default.URL + _itemNumber + "&sys=" + sSysInfo));
                request.ReadWriteTimeout = 120000;
                request.Method = "GET";
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                request.KeepAlive = true;

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                activationKey = sr.ReadToEnd();
                response.Close();
            }
            catch (System.Exception ex)
            {
                // Any failure returns false, but only AccessViolationException is logged.
                if (ex is AccessViolationException)
                {
                    ErrorLogger.LogException(ex);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the two characters after the checksum and maps them to a license code. "01" and
        /// "12" map straight to 1 and 12, and an unknown pair or a key of five characters or fewer
        /// gives -1.
        /// </summary>
        public static int GetLicenseType(string activationKey)

        {
            int result = -1;
            if (activationKey != null && activationKey.Length > CHECKSUM_SIZE)
            {
                string sType = activationKey.Substring(CHECKSUM_SIZE, 2);

                switch (sType)
                {
                    case "00":
                        result = (Int32)LicenseKeyCode.Trial;
                        break;
                    case "20":
                        result = (Int32)LicenseKeyCode.Desktop;
                        break;
                    case "40":
                        result = (Int32)LicenseKeyCode.Enterprise;
                        break;
                    case "60":
                        result = (Int32)LicenseKeyCode.Species;
                        break;
                    case "10":
                        result = (Int32)LicenseKeyCode.Educational;
                        break;
                    case "30":
                        result = (Int32)LicenseKeyCode.Internal;
                        break;
                    case "50":
                        result = (Int32)LicenseKeyCode.NFBTrial;
                        break;
                    case "70":
                        result = (Int32)LicenseKeyCode.BetaTrial;
                        break;
                    case "01":
                        result = 1;
                        break;
                    case "12":
                        result = 12;
                        break;
                    case "14":
                        result = (Int32)LicenseKeyCode.Macroless2016;
                        break;
                    case "16":
                        result = (Int32)LicenseKeyCode.Metered;
                        break;
                    case "11":
                        result = (Int32)LicenseKeyCode.AcademicRetail;
                        break;
                    case "13":
                        result = (Int32)LicenseKeyCode.AcademicRetail2017;
                        break;
                    case "15":
                        result = (Int32)LicenseKeyCode.AcademicRetail2018;
                        break;
                    case "17":
                        result = (Int32)LicenseKeyCode.AcademicRetail2019;
                        break;
                    default:
                        result = -1;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns days left on a trial key, or -1 for short, non-trial, expired or unparsable
        /// keys. It also sets Globals.LicenseType as a side effect. With a timestamp, the days are
        /// counted from it: activated on the 1st with 30 days and today the 10th gives the 31st
        /// minus the 10th, 21. Without a timestamp, the raw day count is returned.
        /// </summary>
        public static int GetTrialPeriod(string activationKey)
        {


            if (activationKey.Length < ACTIVATION_CODE_SIZE)
            {
                return -1;
            }
            Globals.LicenseType = GetLicenseType(activationKey);
            int period = -1;
            if (Globals.IsTrial)
            {
                string sLicenceDays = activationKey.Substring(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2);
                try
                {
                    int days = Convert.ToInt32(sLicenceDays);
                    int count = activationKey.Count(ch => ch.Equals(':'));
                    if (count >= 3)
                    {
                        count = activationKey.LastIndexOf(':');
                        long ticks;
                        if (long.TryParse(activationKey.Substring(count + 1), out ticks))
                        {
                            DateTime dtmActivation = new DateTime(ticks);
                            DateTime dtmTimestamp = LicenseManagerImplementation.GetTodayDateTimeOnline();
                            if (dtmTimestamp == DateTime.MaxValue)
                            {
                                dtmTimestamp = DateTime.Today;
                            }
                            // A timestamp later than today leaves period at -1.
                            if (dtmActivation.Date <= dtmTimestamp.Date)
                            {
                                var timeSpan = dtmActivation.AddDays(days) - dtmTimestamp;
                                if (timeSpan.TotalDays > 0)
                                {
                                    period = (int)Math.Floor(timeSpan.TotalDays);
                                }
                                else
                                {
                                    period = -1;
                                }
                            }
                        }
                        else
                        {
                            period = -1;
                        }

                    }
                    else
                    {
                        period = days;
                    }
                }
                catch (Exception ex)
                {
                    period = -1;
                    if (ex is AccessViolationException)
                    {
                        ErrorLogger.LogException(ex);
                    }
                }
            }

            return period;
        }

        //
        // Very simple encoding algorithm to make it much, much harder for file cheaters
        // to change the trial period.
        //
        private string DecryptValue(string sEncVal)
        {
            string sDecVal = "";
            int nScrap;
            int nLenOfString = sEncVal.Length;
            int nPos = 1;
            int nLastPos = 1;
            for (int i = 0; i < nLenOfString; i++)
            {
                nScrap = sEncVal[i];
                nScrap = nScrap - 65;
                nPos = i + 1;
                nLastPos = nLenOfString - nPos;
                if (0 != i % 2)
                {
                    nScrap = nScrap - nPos;
                }
                else
                {
                    nScrap = nScrap - nLastPos;
                }
                sDecVal = sDecVal + Convert.ToString(nScrap);
            }
            return sDecVal;

        }

        /// <summary>
        /// Each character must be a decimal digit or Convert.ToInt32 throws, which WriteExpiryDate
        /// catches and turns into false. The digit plus its position offset is written as a letter
        /// from 'A' upward: for "12", 1 + 1 gives 'C' and 2 + 2 gives 'E', so "CE".
        /// </summary>
        private string EncryptValue(string sValue)
        {
            string sEncVal = "";
            int nScrap;
            int nLenOfString = sValue.Length;
            int nPos = 1;
            int nLastPos = 1;
            for (int i = 0; i < nLenOfString; i++)
            {
                nScrap = Convert.ToInt32(sValue.Substring(i, 1));
                nPos = i + 1;
                nLastPos = nLenOfString - nPos;
                if (0 != i % 2)
                {
                    nScrap = nScrap + nPos;
                }
                else
                {
                    nScrap = nScrap + nLastPos;
                }

                if (nScrap > 0)
                {
                    sEncVal = sEncVal + ((char)(nScrap + 65)).ToString();
                }
                else
                {

                    sEncVal += "0";
                }
            }
            return sEncVal;
        }

        /// <summary>
        /// Recalculates the key and .bin file first, then asks GetTrialPeriod for the days left.
        /// The key is always re-checksummed and saved in the finally block, and the just-activated
        /// state is cleared. That means the expired path's zeroed timestamp is stored too.
        /// </summary>
        public bool CheckLicenseTrial(string productkey, string activationkey, ref string sError)
        {
            CalculateTrailInActivationcodeAndBinFile(productkey, ref activationkey);
            DateTime dtmTimestamp = LicenseManagerImplementation.GetTodayDateTimeOnline();

            if (dtmTimestamp == DateTime.MaxValue)
            {
                dtmTimestamp = DateTime.Today;
            }

            int period = GetTrialPeriod(activationkey);
            try
            {

                // The position of the last colon is taken before the period slot is rewritten. The
                // slot swap removes four characters and inserts four, so this index stays valid.
                int lastIndexOf = activationkey.LastIndexOf(":");
                if (period > 0)
                {
                    // The remaining days replace the period, for example 5 becomes "0005", and the
                    // current date's ticks replace the old timestamp.
                    activationkey = activationkey.Remove(CHECKSUM_SIZE + 2, KEYTYPE_SIZE - 2);
                    activationkey = activationkey.Insert(CHECKSUM_SIZE + 2, period.ToString("D4"));

                    string sActivationCodeUntillTimestamp = activationkey.Remove(lastIndexOf + 1);
                    long lTimestamp = dtmTimestamp.Ticks;
                    activationkey = sActivationCodeUntillTimestamp + lTimestamp.ToString();

                    // The remaining-days notice is shown right after activation and then daily
                    // once seven or fewer days remain.
                    if (_justActivated || period <= 7)
                    {
                        TopMostMessageBoxEx.Show("CommonLook Office. " + period.ToString() + " day(s) remaining.", "CommonLook Office Warning");
                    }
                    return true;
                }
                else
                {
                    activationkey = activationkey.Remove(lastIndexOf + 1) + 0.ToString("D18");
                    sError = "CommonLook Office license has expired.\n\rMessage Number 001. Today date = " + dtmTimestamp.ToString();
                    return false;

                }



            }
            finally
            {
                activationkey = activationkey.Substring(5);
                activationkey = GetChecksum(activationkey, 5) + activationkey;
                SettingFile.SetActivationKey(activationkey);
                settingFile.IsJustActivated();
                _justActivated = false;
            }

        }

        /// <summary>
        /// Runs each minute while connected. Any exception from the keep-alive call is treated as
        /// the server having stopped, which starts the reconnect cycle.
        /// </summary>
        private void KeepAlive(object sender, EventArgs e)
        {
            string step = "Maintain Session (Keep Alive)";
            try
            {

                if (channel != null && !isServerDown)
                {
                    ServerClient.KeepConnection(Client);
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogger.LogMessage(step);
                ErrorLogger.LogException(ex);
                SeverStopped();
            }
        }

        /// <summary>
        /// Runs each minute while waiting for a free seat. Success sets the static flag and stops
        /// this timer. A missing endpoint drops the channel so the next attempt builds a new one,
        /// and other errors are ignored so the timer keeps trying.
        /// </summary>
        private void PingToConnect(object sender, EventArgs e)
        {
            try
            {

                if (ConnectToServer())
                {
                    resultOfTryConnect = true;
                    if (pingToConnectTimer != null)
                        pingToConnectTimer.Stop();
                }

            }
            catch (System.ServiceModel.EndpointNotFoundException)
            {
                if (channel != null)
                    channel.Abort();
                channel = null;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only after SeverStopped has both nulled the channel and marked the server down.
        /// Success clears the down flag, re-enables error logging and stops this timer.
        /// </summary>
        private void Reconnect(object sender, EventArgs e)
        {
            string step = "Trying to connect to server";
            try
            {

                if (channel == null && isServerDown)
                {
                    if (ConnectToServer())
                    {
                        isServerDown = false;
                        _DisplayError = true;
                        StopServerCheckerTimer();

                    }
                }
            }
            catch (System.ServiceModel.EndpointNotFoundException)
            {
                if (channel != null)
                    channel.Abort();
                channel = null;
            }
            catch (System.Exception ex)
            {
                if (_DisplayError)
                {
                    ErrorLogger.LogMessage(step);
                    ErrorLogger.LogException(ex);
                    _DisplayError = false;
                }
            }
        }
        /// <summary>
        /// Marks the server down, stops keep-alive, aborts an open or opening channel, and always
        /// drops it. It tells the user and starts the one-minute reconnect timer.
        /// </summary>
        internal void SeverStopped()
        {
            isServerDown = true;
            StopKeepAliveTimer();
            if (channel != null)
            {
                if (channel.State == CommunicationState.Opened || channel.State == CommunicationState.Opening)
                {
                    channel.Abort();

                }
                channel = null;
            }
            TopMostMessageBoxEx.Show("Licensing Server Stopped.", "CommonLook Office Warning", MessageBoxButtons.OK);

            serverCheckerTimer.Start();
        }

        /// <summary>
        /// Returns null when there is no product key or the call throws; in those cases
        /// CheckNewLicense shows the no-connection message. The id "00002" is the same one
        /// ConnectToServer sends.
        /// </summary>
        private bool? RegisterToServer(string systemInfo)
        {
            bool? isRegistered = null;


            string productKey;
            if (SettingFile != null && SettingFile.GetProductKey(out productKey))
            {

                try
                {
                    isRegistered = ServerClient.Register("00002", productKey, systemInfo);
                }
                catch
                {
                    isRegistered = null;
                }

            }



            return isRegistered;
        }

        /// <summary>
        /// Connects only when the settings hold an address, a numeric port and a product key. The
        /// server returns a license number, stored as _LicenseType (or -1), and the remaining days.
        /// On success it closes any waiting dialog, warns at 0 to 30 days, treats a negative count
        /// as expired, and starts keep-alive only if still connected.
        /// </summary>
        private bool ConnectToServer()
        {
            bool connected = false;
            try
            {
                string serverAddress;
                string port;
                int portNumber;
                string productKey;

                if (SettingFile != null && SettingFile.GetServerAddress(out serverAddress) &&
                            !string.IsNullOrEmpty(serverAddress) &&
                            serverAddress.Trim().Length != 0 && SettingFile.GetPort(out port) &&
                            int.TryParse(port, out portNumber) && SettingFile.GetProductKey(out productKey))
                {

                    Client.ProductKey = productKey;
                    Client.ProductId = "00002";
                    int? licenscenumber;

                    connected = ServerClient.Connect(out licenscenumber, out remainDays, Client);
                    _LicenseType = licenscenumber.HasValue ? licenscenumber.Value : -1;
                    if (connected)
                    {
                        ControlMessage.CloseMessageBox();
                        if (remainDays.HasValue && remainDays.Value <= 30 && remainDays.Value >= 0)
                        {
                            TopMostMessageBoxEx.Show(string.Format("{0} days remaining before your license expires.",remainDays.Value), "CommonLook Office Warning", MessageBoxButtons.OK);
                        }
                        else if (remainDays.HasValue && remainDays.Value < 0)
                        {

                            connected = false;
                            TopMostMessageBoxEx.Show("Your license has expired.", "CommonLook Office Warning", MessageBoxButtons.OK);
                        }
                        if (connected && keepAliveTimer != null)
                        {
                            keepAliveTimer.Start();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

                // On any exception the channel is discarded, and a new exception is thrown that
                // carries the original's inner exception, not the original itself.
                if (channel != null)
                    channel.Abort();
                channel = null;

                throw new System.Exception("No connection could be made to the licensing server.", ex.InnerException);
            }
            return connected;
        }

        /// <summary>
        /// Writes one record: the encoded expiry date, ",", the encoded activation date, ";", the
        /// encoded product key, ";;", and the encoded period. Dates use yyyyMMddHHmmss. It returns
        /// false on any failure and logs only AccessViolationException.
        /// </summary>
        private bool WriteExpiryDate(string sTrialDate, string sActivationDate, string productKey, string periodInActivationMessage)
        {
            string sFile = _expiryBinFile;

            try
            {
                FileInfo fileInfo = new FileInfo(sFile);

                using (FileStream stream = fileInfo.Open(FileMode.OpenOrCreate, FileAccess.Write))
                {
                    sTrialDate = EncryptValue(sTrialDate);
                    sTrialDate += ",";
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(sTrialDate);

                        sTrialDate = sActivationDate;
                        sTrialDate = EncryptValue(sTrialDate);
                        sTrialDate += ";";
                        sw.Write(sTrialDate);

                        productKey = EncryptValue(productKey);
                        sw.Write(productKey.ToString());
                        sw.Write(";;" + EncryptValue(periodInActivationMessage));
                        sw.Close();
                    }
                    stream.Close();
                }
            }
            catch (System.Exception ex)
            {
                if (ex is AccessViolationException)
                {
                    ErrorLogger.LogException(ex);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the record back with lines joined. The product key lies between the first ';' and
        /// the ';;'. For "X,Y;KKK;;P", the ';' is at 3 and ';;' at 7, so the length is 7 - 1 - 3 =
        /// 3, giving "KKK". A different key returns MinValue with the timestamp left at MaxValue.
        /// </summary>
        private DateTime ReadExpiryDate(out DateTime dtmTimestamp, out string periodInActivationMessage, string productkey)
        {
            DateTime parsedDate = DateTime.MinValue;
            dtmTimestamp = DateTime.MaxValue;

            string sFile = _expiryBinFile;
            periodInActivationMessage = string.Empty;
            try
            {
                string sData = "";
                FileInfo fileInfo = new FileInfo(sFile);
                using (StreamReader sw = fileInfo.OpenText())
                {
                    string str;
                    while ((str = sw.ReadLine()) != null)
                    {
                        sData = sData + str;
                    }
                    sw.Close();
                }
                int nIndex = sData.IndexOf(";");
                int nIndexOfLastSemiColon = sData.IndexOf(";;");
                string productKeyInBinFile;
                if (nIndexOfLastSemiColon != -1)
                {
                    nIndexOfLastSemiColon -= 1;
                    int lastIndex = nIndexOfLastSemiColon - nIndex;
                    productKeyInBinFile = DecryptValue(sData.Substring(nIndex + 1, lastIndex).Trim());
                }
                else
                {
                    productKeyInBinFile = DecryptValue(sData.Substring(nIndex + 1).Trim());
                }

                if (productKeyInBinFile != productkey)
                {
                    return parsedDate;
                }
                int nIndexOfPeriodInActivation = sData.IndexOf(";;");
                if (nIndexOfPeriodInActivation != -1)
                {
                    periodInActivationMessage = DecryptValue(sData.Substring(nIndexOfPeriodInActivation + 2).Trim());
                }
                sData = sData.Remove(nIndex);
                nIndex = sData.IndexOf(",");
                if (nIndex == -1)
                {
                    return parsedDate;
                }
                string sD = sData.Substring(0, nIndex);
                sD = DecryptValue(sD);
                // Dates are only built from a decoded 14-digit string; any other length leaves the
                // MinValue or MaxValue defaults.
                if (sD.Length == 14)
                {

                    int nYear = Convert.ToInt32(sD.Substring(0, 4));
                    int nMonth = Convert.ToInt32(sD.Substring(4, 2));
                    int nDay = Convert.ToInt32(sD.Substring(6, 2));
                    int nHour = Convert.ToInt32(sD.Substring(8, 2));
                    int nMin = Convert.ToInt32(sD.Substring(10, 2));
                    int nSec = Convert.ToInt32(sD.Substring(12, 2));
                    parsedDate = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
                }
                string sTimestamp = sData.Substring(nIndex + 1);
                sTimestamp = DecryptValue(sTimestamp);
                if (sTimestamp.Length == 14)
                {
                    int nYear = Convert.ToInt32(sTimestamp.Substring(0, 4));
                    int nMonth = Convert.ToInt32(sTimestamp.Substring(4, 2));
                    int nDay = Convert.ToInt32(sTimestamp.Substring(6, 2));
                    int nHour = Convert.ToInt32(sTimestamp.Substring(8, 2));
                    int nMin = Convert.ToInt32(sTimestamp.Substring(10, 2));
                    int nSec = Convert.ToInt32(sTimestamp.Substring(12, 2));
                    dtmTimestamp = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
                }
            }
            catch (System.Exception ex)
            {
                if (ex is AccessViolationException)
                {
                    ErrorLogger.LogException(ex);
                }

                parsedDate = DateTime.MinValue;
            }
            return parsedDate;
        }

        /// <summary>
        /// Scans the .bin file line by line and returns true as soon as any line's product-key
        /// field decodes to the given key; a missing file gives false.
        /// </summary>
        private bool CheckIsKeyExistInBinFile(string productkey)
        {

            bool isKeyExist = false;
            if (File.Exists(_expiryBinFile))
            {
                FileInfo fileInfo = new FileInfo(_expiryBinFile);
                using (StreamReader sw = fileInfo.OpenText())
                {
                    string str;
                    while ((str = sw.ReadLine()) != null)
                    {
                        int nIndex = str.IndexOf(";");
                        int nIndexOfLastSemiColon = str.IndexOf(";;");
                        string productKeyInBinFile;
                        if (nIndexOfLastSemiColon != -1)
                        {
                            nIndexOfLastSemiColon -= 1;
                            int lastIndex = nIndexOfLastSemiColon - nIndex;
                            productKeyInBinFile = DecryptValue(str.Substring(nIndex + 1, lastIndex).Trim());
                        }
                        else
                        {
                            productKeyInBinFile = DecryptValue(str.Substring(nIndex + 1).Trim());
                        }

                        if (productKeyInBinFile != productkey)
                        {
                            continue;
                        }

                        isKeyExist = true;
                        break;
                    }
                    sw.Close();

                }
            }

            return isKeyExist;

        }

        /// <summary>
        /// Encrypts client identity strings for the concurrent-license server: AES in CBC mode with
        /// ANSI X9.23 padding, the IV as the UTF-8 bytes of a 16-character constant, and the result
        /// as Base64.
        /// </summary>
        private static class Encrypt
        {
            // Initialization vector; 16 characters, the AES block size.
            private const string initVector = "IV_PLACEHOLDER16";
            private const int keysize = 256;

            /// <summary>
            /// Encrypt
            /// Encrypts a sentence of data using the AES encryption cipher. 
            /// </summary>
            /// <param name="plainText">Text for encrypt</param>
            /// <returns>string - Encrypted Text</returns>
            public static string EncryptString(string plainText)
            {

                string key = "ENCRYPTION_KEY_PLACEHOLDER";
                // Null, empty or whitespace-only text is returned unchanged, so an empty IP
                // address goes to the server unencrypted.
                if (string.IsNullOrWhiteSpace(plainText))
                {
                    return plainText;
                }

                byte[] initVectorBytes = System.Text.Encoding.UTF8.GetBytes(initVector);
                byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

                // Derives a 32-byte (256-bit) AES key from the fixed string with no salt, so the
                // same text always encrypts to the same output.
                var passwordBytes = new PasswordDeriveBytes(key, null).GetBytes(32);

                var symmetricKey = new AesCryptoServiceProvider() { Mode = CipherMode.CBC, Padding = PaddingMode.ANSIX923 };

                var encryptor = symmetricKey.CreateEncryptor(passwordBytes, initVectorBytes);

                // Define memory stream which will be used to hold encrypted data.
                var memoryStream = new MemoryStream();

                // Define cryptographic stream (always use Write mode for encryption).
                var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                // Start encrypting.
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

                // Finish encrypting.
                cryptoStream.FlushFinalBlock();

                // Convert our encrypted data from a memoryStream into a byte array.
                byte[] cipherTextBytes = memoryStream.ToArray();

                // Close both streams.
                memoryStream.Close();
                // Both streams are closed only after the ciphertext has been copied out with
                // ToArray.
                cryptoStream.Close();

                // Convert encrypted data into a base64-encoded string.
                string cipherText = Convert.ToBase64String(cipherTextBytes);

                // Return encrypted string.
                return cipherText;
            }

        }

    }
}
