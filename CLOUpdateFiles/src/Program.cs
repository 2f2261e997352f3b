/*
 * Ends a running updater process, then copies selected files from an install folder under Program
 * Files into that folder's updater subfolder, overwriting existing copies. The first argument
 * picks which Program Files root is used. The kill must finish before the copy loop, since the
 * copy can overwrite the updater's own executable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CLOUpdateFiles
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            //Get architectures
            bool is64_arch = false;
            if (args.Length > 0)
            {
                // TryParse accepts "true" or "false" in any case; any other text, or no argument,
                // leaves the flag false and selects ProgramFiles, while true selects
                // ProgramFilesX86.
                Boolean.TryParse(args[0], out is64_arch);
            }
            foreach (Process checkProcess in Process.GetProcesses())
            {
                if (checkProcess.ProcessName.ToLower() == "cloupdate")
                {
                    checkProcess.Kill();
                    // Waiting for exit lets Windows release the lock on the running executable
                    // before it is overwritten below.
                    checkProcess.WaitForExit();
                    break;
                }
            }
            string programFilesPath = string.Empty;
            if (is64_arch == false)
            {
                programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            else
            {
                programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
            if (!programFilesPath.EndsWith(@"\"))
            {
                programFilesPath += @"\";
            }
            programFilesPath += @"GarsaNex Technologies\";
            string cloDir = programFilesPath + @"CommonLook Office";
            string outputDir = cloDir + @"\CLOUpdater";
            foreach (string filePath in Directory.GetFiles(cloDir, "*", SearchOption.AllDirectories))
            {
                // Paths already under the updater folder are skipped, so existing copies are not
                // copied into a nested second updater level.
                if (!filePath.Contains("CLOUpdater"))
                {
                    if (filePath.Contains("Common.") || filePath.Contains("SharpZip") || filePath.Contains("CLOUpdate.exe"))
                    {
                        // For example, cloDir\sub\a.dll maps to outputDir\sub\a.dll; no target
                        // subfolder is created here.
                        File.Copy(filePath, filePath.Replace(cloDir, outputDir), true);
                    }
                }
            }
            foreach (Process checkProcess in Process.GetProcesses())
            {
                if (checkProcess.ProcessName.ToLower() == "cloupdatefiles")
                {
                    // Dispose and Close only release this Process object's handle; they do not end
                    // the process.
                    checkProcess.Dispose();
                    checkProcess.Close();
                    break;
                }
            }
        }
    }
}
