// Stand-in for the vendor's update web server, which can't be had: serves the files of a folder
// over HTTP (GET and HEAD) under the address of the UpdateURL setting of GarsaNex.PAW.Common
// (this program's app.config), which must point at this machine (http://127.0.0.1:<port>/...).
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServerStandIn
{
    public static class UpdateServer
    {
        /// <summary>Serves folder under url until the returned listener is stopped.</summary>
        public static HttpListener Start(string url, string folder)
        {
            Uri baseUri = new Uri(url.EndsWith("/") ? url : url + "/");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUri.GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; }
                    Serve(context, baseUri, folder);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListenerContext context, Uri baseUri, string folder)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                string file = path.StartsWith(baseUri.AbsolutePath, StringComparison.OrdinalIgnoreCase)
                    ? Path.Combine(folder, path.Substring(baseUri.AbsolutePath.Length)) : null;
                if (file == null || file.Contains("..") || !File.Exists(file))
                {
                    response.StatusCode = 404;
                    return;
                }
                byte[] data = File.ReadAllBytes(file);
                response.ContentLength64 = data.Length;
                if (context.Request.HttpMethod != "HEAD")
                {
                    response.OutputStream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        static void Main(string[] args)
        {
            // Mono's settings provider skips the userSettings of the exe's config, so the entry is read directly.
            ClientSettingsSection section = ConfigurationManager.GetSection("userSettings/GarsaNex.PAW.Common.Properties.Settings") as ClientSettingsSection;
            SettingElement setting = section != null ? section.Settings.Get("UpdateURL") : null;
            string url = setting != null ? setting.Value.ValueXml.InnerText : GarsaNex.PAW.Common.Properties.Settings.Default.UpdateURL;
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            Start(url, folder);
            Console.WriteLine("Update server stand-in: {0} serves {1}; Ctrl+C stops it.", url, folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
