using System;
using System.IO;
using System.Net;

namespace GarsaNex.PAW.Common
{
    /// <summary>
    /// Base of the converters' hyperlink wrappers: remembers whether the link was found broken and checks
    /// external addresses (web, file, mail) and, by default, in-document destinations.
    /// </summary>
    public abstract class VerifiableHyperLink
    {
        protected bool bBroken;
        protected bool bBrokenSet;

        public virtual bool IsBroken
        {
            get { return bBroken; }
            set { bBroken = value; bBrokenSet = true; }
        }

        /// <summary>A destination inside the document; the base knows no document, so only an empty name is broken.</summary>
        protected virtual bool IsLocalDestinationBrokenLink(string url, ref string errorString)
        {
            if (string.IsNullOrEmpty(url))
            {
                errorString = "Empty link destination";
                return true;
            }
            return false;
        }

        /// <summary>An external address: a web page must answer, a file or folder must exist, a mail address must hold an '@'.</summary>
        protected virtual bool IsURLBrokenLink(string url, ref string errorString)
        {
            if (string.IsNullOrEmpty(url))
            {
                errorString = "Empty link address";
                return true;
            }
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    // A relative address points to a file next to the document.
                    return !(File.Exists(url) || Directory.Exists(url));
                }
                if (uri.IsFile || uri.IsUnc)
                    return !(File.Exists(uri.LocalPath) || Directory.Exists(uri.LocalPath));
                if (uri.Scheme == Uri.UriSchemeMailto)
                    return uri.UserInfo.Length == 0 && url.IndexOf('@') < 0;
                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                    request.Method = "HEAD";
                    request.Timeout = 10000;
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        return (int)response.StatusCode >= 400;
                }
                return false;
            }
            catch (Exception ex)
            {
                errorString = ex.Message;
                return true;
            }
        }
    }
}
