/*
 * Hands out a log4net logger, loading log4net.config from the assembly's folder only when no
 * logger exists yet.
 */
using System.IO;
using System.Windows.Forms;
using log4net;
using log4net.Config;

namespace PAW_Addin
{
    public static class CommonLogManager
    {
        public static ILog GetLogger()
        {
            if (LogManager.GetCurrentLoggers().Length == 0)
            {
                XmlConfigurator.Configure(new FileInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\log4net.config"));
            }
            // Every caller gets the logger named for CommonLogManager, because the declaring type
            // here is this class and not the caller.
            return LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }
    }
}
