// TEMPORARY: placeholders for the common helper's types; the lead deletes this file at merge.
namespace GarsaNex.PAW.Common
{
    public abstract class VerifierBase : System.Windows.Forms.Form
    {
        public delegate void StatusListener(float f, int i, string s);
        public delegate void BusyListener(bool b);
    }
}
