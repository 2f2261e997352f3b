// Example host: plays Office for the add-in, as Word or PowerPoint would load it. It lays out what the installer
// would (registry values, Settings.xml, the report style sheet), opens the document of its command line in the Word or PowerPoint stand-in,
// connects the add-in, shows one button per ribbon button of its custom UI and hosts its task pane.
using System;
using System.IO;
using System.Windows.Forms;
using Extensibility;
using GarsaNex.PAW.Common;
using Microsoft.Win32;
using OfficeStandIn;
using PAW_Addin;

namespace OfficeHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: OfficeHost <file.docx|file.pptx>");
                return 1;
            }
            Install();
            bool powerPoint = Path.GetExtension(args[0]).Equals(".pptx", StringComparison.OrdinalIgnoreCase);
            object app;
            if (powerPoint)
            {
                var pp = new PowerPointStandIn.PowerPointApp();
                pp.Open(args[0]);
                app = pp;
            }
            else
                app = new WordStandIn.WordApplication(args[0]);

            Application.EnableVisualStyles();
            Connect addin = new Connect();
            Array custom = new object[0];
            addin.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            using (HostWindow window = new HostWindow(Path.GetFileName(args[0])))
            {
                window.ShowRibbon(new Ribbon(addin, addin.GetCustomUI(powerPoint ? "Microsoft.PowerPoint.Presentation" : "Microsoft.Word.Document")));
                addin.CTPFactoryAvailable(new TaskPaneFactory(window));
                window.FormClosing += (s, e) => addin.OnBeginShutdown(ref custom);
                Application.Run(window);
            }
            addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            return 0;
        }

        /// <summary>What the installer leaves: AppFolder (converter DLLs: this folder), VerifiersLocation (data/), WorkingFolder, Settings.xml, the report's XSL.</summary>
        private static void Install()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string data = Path.Combine(folder, "data") + Path.DirectorySeparatorChar;
            string working = Path.Combine(Path.GetTempPath(), "OfficeHost");
            Directory.CreateDirectory(working);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryUtility.APPLICATION_REG_KEY))
            {
                key.SetValue("AppFolder", folder);
                key.SetValue("VerifiersLocation", data);
                key.SetValue("WorkingFolder", working);
            }
            string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarsaNex", "PAW", "Settings.xml");
            if (!File.Exists(settings))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(settings));
                File.Copy(Path.Combine(data, "Settings.xml"), settings);
            }
            // The report's style sheet, under the name the panel reads (XSLPath uses none of the panel's state, so no panel is built).
            var panel = (GarsaNex.PAW.Common.VerifierContainer.VerifierParent)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(GarsaNex.PAW.Common.VerifierContainer.VerifierParent));
            GC.SuppressFinalize(panel);
            if (!File.Exists(panel.XSLPath))
                File.Copy(Path.Combine(data, "OfficeHTML.xsl"), panel.XSLPath);
        }
    }
}
