namespace GarsaNex.PAW.Converters.PowerPoint
{
    using System.Windows.Forms;
    using Ppt = Microsoft.Office.Interop.PowerPoint;
    using Office = Microsoft.Office.Core;
    using GarsaNex.PAW.Common;
}
