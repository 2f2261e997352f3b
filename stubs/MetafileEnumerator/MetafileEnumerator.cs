// Stand-in for GDI+'s Graphics.EnumerateMetafile, which Mono's System.Drawing (libgdiplus) does
// not implement (it throws NotImplementedException). It walks the records of an EMF file's bytes,
// and the EMF+ records inside EMR_COMMENT "EMF+" blocks, and hands each one to the same callback
// GDI+ would call, with the same arguments. Linked into the GarsaNex.PAW.Common project.
using System.Runtime.InteropServices;

namespace System.Drawing.Imaging
{
    public static class MetafileEnumerator
    {
        private const int EMR_HEADER = 1, EMR_EOF = 14, EMR_COMMENT = 70;
        private const int EMFPLUS_SIGNATURE = 0x2B464D45; // "EMF+"
        private const int EmfPlusHeader = 0x4001, EmfPlusGetDC = 0x4004;

        /// <summary>
        /// Calls callback once per record in file order until it returns false or EMR_EOF is met.
        /// EMF records get flags 0 and the data after their 8-byte header; EMF+ records get their
        /// flags and the data after their 12-byte header. Like GDI+ on a dual EMF+ file, once an
        /// EMF+ header was seen the plain GDI drawing records are skipped, except those that
        /// follow an EMF+ GetDC up to the next EMF+ block; EMR_HEADER, EMR_EOF and other comments
        /// are always reported.
        /// </summary>
        public static void EnumerateMetafile(byte[] emf, Graphics.EnumerateMetafileProc callback)
        {
            GCHandle pin = GCHandle.Alloc(emf, GCHandleType.Pinned);
            try
            {
                IntPtr start = pin.AddrOfPinnedObject();
                bool plusSeen = false, gdiAllowed = false;
                int off = 0;
                while (off + 8 <= emf.Length)
                {
                    int type = BitConverter.ToInt32(emf, off);
                    int size = BitConverter.ToInt32(emf, off + 4);
                    if (size < 8 || off + size > emf.Length)
                        break;
                    if (type == EMR_COMMENT && size >= 16 && BitConverter.ToInt32(emf, off + 12) == EMFPLUS_SIGNATURE)
                    {
                        gdiAllowed = false;
                        int end = Math.Min(off + 12 + BitConverter.ToInt32(emf, off + 8), off + size);
                        for (int p = off + 16; p + 12 <= end;)
                        {
                            int plusType = BitConverter.ToUInt16(emf, p);
                            int flags = BitConverter.ToUInt16(emf, p + 2);
                            int plusSize = BitConverter.ToInt32(emf, p + 4);
                            int dataSize = BitConverter.ToInt32(emf, p + 8);
                            if (plusSize < 12 || p + plusSize > end)
                                break;
                            if (plusType == EmfPlusHeader)
                                plusSeen = true;
                            gdiAllowed = plusType == EmfPlusGetDC;
                            if (!callback((EmfPlusRecordType)plusType, flags, dataSize, start + p + 12, null))
                                return;
                            p += plusSize;
                        }
                    }
                    else if (!plusSeen || gdiAllowed || type == EMR_HEADER || type == EMR_EOF || type == EMR_COMMENT)
                    {
                        if (!callback((EmfPlusRecordType)type, 0, size - 8, start + off + 8, null))
                            return;
                    }
                    if (type == EMR_EOF)
                        break;
                    off += size;
                }
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
