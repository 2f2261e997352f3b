using System;
using System.IO;
using System.Net;

namespace GarsaNex.PAW.Common
{
    /// <summary>A hyperlink whose destination can be checked: web and file addresses here, places inside
    /// the document by the converter.</summary>
    public abstract class VerifiableHyperLink
    {
        protected bool bBroken;
        protected bool bBrokenSet;

        public virtual bool IsBroken
        {
            get { return bBroken; }
            set { bBroken = value; bBrokenSet = true; }
        }

        /// <summary>True when the address cannot be reached; errorString then tells why.</summary>
        protected bool IsURLBrokenLink(string url, ref string errorString)
        {
            if (string.IsNullOrEmpty(url))
            {
                errorString = "Empty address";
                return true;
            }
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    // A relative address points at a file beside the document.
                    if (File.Exists(url) || Directory.Exists(url)) return false;
                    errorString = "File not found: " + url;
                    return true;
                }
                if (uri.IsFile || uri.IsUnc)
                {
                    if (File.Exists(uri.LocalPath) || Directory.Exists(uri.LocalPath)) return false;
                    errorString = "File not found: " + uri.LocalPath;
                    return true;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFtp)
                    return false;
                WebRequest request = WebRequest.Create(uri);
                request.Timeout = 15000;
                if (request is HttpWebRequest) request.Method = "HEAD";
                using (request.GetResponse()) { }
                return false;
            }
            catch (Exception ex)
            {
                errorString = ex.Message;
                return true;
            }
        }

        /// <summary>A place inside the document; without a document only an empty name is broken. Converters
        /// that know the document's bookmarks override it.</summary>
        protected virtual bool IsLocalDestinationBrokenLink(string url, ref string errorString)
        {
            if (!string.IsNullOrEmpty(url)) return false;
            errorString = "Empty link destination";
            return true;
        }
    }
}
