// Stub of the outside assembly "stdole" (OLE picture type the ribbon's getImage returns): called members only.
using System.Runtime.InteropServices;

namespace stdole
{
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    public interface IPictureDisp
    {
    }
}
