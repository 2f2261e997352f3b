/*
 * Defines the base for objects that read EMF record bytes and export themselves as XML elements.
 * Each writer keeps a name-keyed attribute table, which holds plain values and nested writers.
 * ExportToEXML turns the plain values into XML attributes and the nested writers into child
 * elements. Most context properties, including the record data and its read cursor, are forwarded
 * up the parent chain to a root that supplies them. The typed Get* readers decode little pieces of
 * the shared DataArray at Position and advance it, so the order of calls must match the record
 * layout.
 */
using System;

namespace GarsaNex.PAW.EmfParser
{
    public static class _Statistics
    {
        /// <summary>
        /// A process-wide counter with a public setter, shared by every caller.
        /// </summary>
        public static int SaveRestoreCount { get; set; }
    }

    public abstract class EMFXmlWriter
    {
        /// <summary>
        /// Looks up a logger keyed by the concrete runtime type on each access, so subclasses log
        /// under their own type.
        /// </summary>
        protected log4net.ILog Logger { get { return log4net.LogManager.GetLogger(this.GetType()); } }
        /// <summary>
        /// Set by ExportToEXML to the element it created, and left pointing at it afterwards.
        /// </summary>
        public System.Xml.XmlNode m_xNode;
        /// <summary>
        /// Holds both plain values and nested writers under one key space. A missing key reads as
        /// null, and a second set with the same key replaces the value.
        /// </summary>
        private System.Collections.Hashtable Attributes = new System.Collections.Hashtable();
        /// <summary>
        /// Nested writers become child elements named by their key. Every other entry becomes an
        /// attribute whose text is the value's ToString, or empty for null. The element is attached
        /// to xParent only after it is filled.
        /// </summary>
        public void ExportToEXML(String name, System.Xml.XmlNode xParent)
        {
            m_xNode = xParent.OwnerDocument.CreateNode("element", name, "");
            // AutoID goes into the same table, so it is exported as an attribute like any other
            // entry.
            this["AutoID"] = GarsaNex.PAW.Common.Globals.AutoID.ToString();
            foreach (System.Collections.DictionaryEntry d in Attributes)
            {
                System.Object o = d.Key;
                System.Object v = d.Value;
                EMFXmlWriter writer = v as EMFXmlWriter;
                if (writer != null)
                {
                    writer.ExportToEXML(d.Key.ToString(), m_xNode);
                    (writer as System.IDisposable)?.Dispose();
                }
                else
                {
                    System.Xml.XmlAttribute att = xParent.OwnerDocument.CreateAttribute(o.ToString());
                    att.Value = v?.ToString() ?? string.Empty;
                    m_xNode.Attributes.Append(att);
                }
            }
            xParent.AppendChild(m_xNode);
            (Attributes as System.IDisposable)?.Dispose();
        }
        /// <summary>
        /// Walks the nested writers depth-first, children before their parent's Dispose call,
        /// without exporting anything.
        /// </summary>
        public void DisposeNestedWriters()
        {
            foreach (System.Collections.DictionaryEntry d in Attributes)
            {
                EMFXmlWriter writer = d.Value as EMFXmlWriter;
                if (writer != null)
                {
                    writer.DisposeNestedWriters();
                    (writer as System.IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Each forwarding property below reads or writes through the parent chain, so only a root
        /// that overrides them can end the chain.
        /// </summary>
        public virtual GarsaNex.PAW.Common.ProgressDialog ProgressDialog
        {
            get { return this.Parent.ProgressDialog; }
        }

        public virtual bool SkippedRecords
        {
            get { return m_Parent.SkippedRecords; }
            set { m_Parent.SkippedRecords = value; }
        }

        public virtual bool Error
        {
            get { return m_Parent.Error; }
            set { m_Parent.Error = value; }
        }

        public virtual string WMFPages
        {
            get { return m_Parent.WMFPages; }
            set { m_Parent.WMFPages = value; }
        }

        public virtual bool SubEMFProcessing
        {
            get { return m_Parent.SubEMFProcessing; }
        }

        public virtual float RectanglePositionX
        {
            get { return m_Parent.RectanglePositionX; }
        }

        public virtual float RectanglePositionY
        {
            get { return m_Parent.RectanglePositionY; }
        }
        public virtual iTextSharp.text.pdf.PdfContentByte CB
        {
            get { return m_Parent.CB; }
            set { m_Parent.CB = value; }
        }

        public virtual GarsaNex.PAW.EmfParser.EMFParser Parser
        {
            get { return this.Parent.Parser; }
        }

        public virtual GarsaNex.PAW.EmfParser.PdfOptimizedWriter OW
        {
            get { return m_Parent.OW; }
            set { m_Parent.OW = value; }
        }
        public virtual GarsaNex.PAW.EmfParser.AccessiblePDFDoc PDF
        {
            get { return m_Parent.PDF; }
        }
        public virtual float PPI
        {
            get { return m_Parent.PPI; }
        }
        /// <summary>
        /// Hashtable semantics apply: get returns null for an unknown name, and set adds or
        /// overwrites.
        /// </summary>
        public object this[string name]
        {
            get { return Attributes[name]; }
            set { Attributes[name] = value; }
        }
        /// <summary>
        /// Stores the enum itself, which exports as its name, plus the numeric value under name +
        /// "ID". For example, "Mode" yields "Mode" and "ModeID". The unboxing cast needs an enum
        /// whose underlying type is int; any other underlying type throws InvalidCastException.
        /// </summary>
        public void AddEnumAttribute(string attName, object enumValue)
        {
            this[attName] = enumValue;
            this[attName + "ID"] = ((int)enumValue);
        }
        /// <summary>
        /// Parses the stored value's text, so an absent attribute fails on ToString, and text that
        /// is not an integer throws FormatException.
        /// </summary>
        public int GetInt32Attribute(string attName)
        {
            return Int32.Parse(this[attName].ToString());
        }
        /// <summary>
        /// Returns int but parses as Int16, so stored values outside -32768..32767 throw
        /// OverflowException.
        /// </summary>
        public int GetInt16Attribute(string attName)
        {
            return Int16.Parse(this[attName].ToString());
        }

        public float GetFloatAttribute(string attName)
        {
            return Single.Parse(this[attName].ToString());
        }
        public uint GetUINT32Attribute(string attName)
        {
            return UInt32.Parse(this[attName].ToString());
        }

        /// <summary>
        /// Case-insensitive: "true", "TRUE" and "1" give true, and any other text gives false.
        /// </summary>
        public bool GetBoolAttribute(string attName)
        {
            string sData = this[attName].ToString().ToUpper();
            return sData.Equals("TRUE") || sData.Equals("1");
        }

        #region Equals
        /// <summary>
        /// Non-null writers are equal only when both carry a Hash and the hash strings match. Two
        /// writers without a Hash are never equal, even if they are the same instance.
        /// </summary>
        public static bool operator ==(GarsaNex.PAW.EmfParser.EMFXmlWriter first, GarsaNex.PAW.EmfParser.EMFXmlWriter second)
        {
            object o1 = (object)first, o2 = (object)second;
            if (o1 == null && o2 == null)
                return true;

            if (o1 == null || o2 == null)
                return false;

            return first["Hash"] != null && second["Hash"] != null && (first["Hash"].ToString() == second["Hash"].ToString());
        }

        public static bool operator !=(GarsaNex.PAW.EmfParser.EMFXmlWriter first, GarsaNex.PAW.EmfParser.EMFXmlWriter second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Static, so one value is shared by all writers in the process.
        /// </summary>
        public static EmfObjects.LogFont LastUsedFont { get; set; }
        public virtual GraphicStateObject GSObject
        {
            get { return m_Parent.GSObject; }
            set { m_Parent.GSObject = value; }
        }

        /// <summary>
        /// Unlike its siblings, this returns 0 instead of forwarding when there is no parent.
        /// </summary>
        public virtual int Inch
        {
            get { return m_Parent == null ? 0 : m_Parent.Inch; }
        }
        #endregion
        #region Constructor
        public EMFXmlWriter()
        {
            this.m_Parent = null;
        }

        /// <summary>
        /// m_Parent is assigned first because EMFRecordData, DataArray and Position below all
        /// forward through it. The hash is SHA1 of the bytes from Position to the end of DataArray,
        /// then base64, then the type's ToString appended, then SHA1 and base64 again. Two writers
        /// of the same type created at the same cursor over equal data therefore get equal hashes.
        /// </summary>
        public EMFXmlWriter(EMFXmlWriter parent)
        {
            this.m_Parent = parent;
            this["ClassName"] = this.ToString();
            if (EMFRecordData != null && DataArray != null && DataArray.Length > 0)
            {
                System.Security.Cryptography.SHA1CryptoServiceProvider sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                string sTmp = System.Convert.ToBase64String(sha.ComputeHash(DataArray, Position, DataArray.Length - Position));
                sTmp += ToString();
                this["Hash"] = System.Convert.ToBase64String(sha.ComputeHash(encoding.GetBytes(sTmp)));
            }
        }

        #endregion

        #region Data Providers

        /// <summary>
        /// Forwarded to the root, so every writer in one tree shares one record buffer.
        /// </summary>
        public virtual EMFRecordData EMFRecordData
        {
            get { return m_Parent.EMFRecordData; }
            set { m_Parent.EMFRecordData = value; }
        }
        public byte[] DataArray
        {
            get { return EMFRecordData.DataArray; }
        }
        /// <summary>
        /// Writes go to the shared EMFRecordData, so a read in a child also moves the cursor seen
        /// by its parent and siblings.
        /// </summary>
        public int Position
        {
            get { return EMFRecordData.Position; }
            set { EMFRecordData.Position = value; }
        }
        public int Flags
        {
            get { return EMFRecordData.Flags; }
        }
        public int DataSize
        {
            get { return EMFRecordData.DataSize; }
        }

        /// <summary>
        /// The MemoryStream is left open because a GDI+ image loaded from a stream needs that
        /// stream for the image's lifetime.
        /// </summary>
        public System.Drawing.Image GetImage(int size)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(DataArray, this.Position, size);
            this.Position += size;
            return System.Drawing.Image.FromStream(stream);
        }

        public byte[] GetImageBytes(System.Drawing.Image img)
        {
            System.IO.MemoryStream s = new System.IO.MemoryStream();
            img.Save(s, System.Drawing.Imaging.ImageFormat.Png);
            return s.ToArray();

        }

        /// <summary>
        /// Returns null when cbBmi is 0. Record offsets are turned into DataArray indexes by
        /// subtracting 8, so DataArray index 0 stands 8 bytes past the offsets' origin.
        /// </summary>
        public System.Drawing.Bitmap GetBitmap(EmfRecords.enDIBColors usage, uint offBmi, uint cbBmi, uint offBits, uint cbBits)
        {
            if (usage == EmfRecords.enDIBColors.DIB_PAL_COLORS)
            {
                throw new NotSupportedException();
            }
            else
            {
                System.Drawing.Bitmap img = null;
                if (cbBmi > 0)
                {
                    // After the 40-byte header read, Position sits at the start of any color
                    // table.
                    Position = ((int)offBmi) - 8;
                    Win32.BITMAPINFOHEADER bic = (Win32.BITMAPINFOHEADER)this.GetStruct(typeof(Win32.BITMAPINFOHEADER));


                    System.Drawing.Imaging.PixelFormat fm = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                    switch (bic.biBitCount)
                    {
                        case 24:
                            fm = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                            break;
                        case 8:
                            fm = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                            break;
                        case 16:
                            fm = System.Drawing.Imaging.PixelFormat.Format16bppRgb555;
                            break;
                        case 32:
                            fm = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                            break;
                        case 4:
                            fm = System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
                            break;
                        case 1:
                            fm = System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                    img = new System.Drawing.Bitmap(bic.biWidth, Math.Abs(bic.biHeight), fm);
                    if (bic.biBitCount <= 8)
                    {
                        System.Drawing.Imaging.ColorPalette pal = img.Palette;
                        // Counts the RGBQUADs left in the header block. For example, cbBmi of 1064
                        // gives (1064 - 40) / 4 = 256 entries, capped at the bitmap's palette
                        // size.
                        int palCount = Math.Min(pal.Entries.Length, ((int)offBmi - 8 + (int)cbBmi - Position) / 4);
                        for (int i = 0; i < palCount; i++)
                        {
                            int p = Position + i * 4;
                            // RGBQUAD bytes are stored blue, green, red, hence the reversed
                            // indexes.
                            pal.Entries[i] = System.Drawing.Color.FromArgb(DataArray[p + 2], DataArray[p + 1], DataArray[p]);
                        }
                        img.Palette = pal;
                    }
                    System.Drawing.Imaging.BitmapData data = img.LockBits(new System.Drawing.Rectangle(0, 0, bic.biWidth, Math.Abs(bic.biHeight)), System.Drawing.Imaging.ImageLockMode.ReadWrite, fm);
                    // Both DIB rows and GDI+ strides are padded to 4 bytes, so a 10-pixel 24bpp
                    // row is 32 bytes. A 10x10 image then gives a 320-byte buffer, and the copy
                    // never exceeds it.
                    long bufferSize = (long)Math.Abs(data.Stride) * data.Height;
                    int copySize = (int)Math.Min((long)cbBits, bufferSize);
                    System.Runtime.InteropServices.Marshal.Copy(this.DataArray, (int)offBits - 8, data.Scan0, copySize);
                    img.UnlockBits(data);
                    // A positive biHeight means bottom-up rows. Rotate180FlipX amounts to a
                    // vertical flip.
                    if (bic.biHeight > 0)
                        img.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                }
                return img;
            }
        }


        /// <summary>
        /// Copies exactly size bytes and advances the cursor. Reading past the end throws
        /// ArgumentException.
        /// </summary>
        public byte[] GetByteArray(int size)
        {
            byte[] ret = new Byte[size];
            System.Array.Copy(this.DataArray, this.Position, ret, 0, size);
            this.Position += size;
            return ret;
        }



        public Int16 GetInt16()
        {
            Int16 ret = BitConverter.ToInt16(this.DataArray, this.Position);
            this.Position += 2;
            return ret;
        }
        public float GetSingle()
        {
            float ret = BitConverter.ToSingle(this.DataArray, this.Position);
            this.Position += 4;
            return ret;
        }
        public double GetDouble()
        {
            double ret = BitConverter.ToDouble(this.DataArray, this.Position);
            this.Position += 8;
            return ret;
        }
        /// <summary>
        /// Same read as GetSingle: 4 bytes, advancing Position by 4.
        /// </summary>
        public float GetFloat()
        {
            float ret = BitConverter.ToSingle(this.DataArray, this.Position);
            this.Position += 4;
            return ret;
        }
        public UInt32 GetUINT32()
        {
            UInt32 ret = BitConverter.ToUInt32(this.DataArray, this.Position);
            this.Position += 4;
            return ret;
        }
        public UInt16 GetUINT16()
        {
            UInt16 ret = BitConverter.ToUInt16(this.DataArray, this.Position);
            this.Position += 2;
            return ret;
        }

        public Int32 GetInt32()
        {
            Int32 ret = BitConverter.ToInt32(this.DataArray, this.Position);
            this.Position += 4;
            return ret;
        }
        public Int64 GetInt64()
        {
            Int64 ret = BitConverter.ToInt64(this.DataArray, this.Position);
            this.Position += 8;
            return ret;
        }


        public byte GetByte()
        {
            return DataArray[Position++];
        }
        /// <summary>
        /// Always consumes size bytes, then keeps only the text before the first NUL.
        /// </summary>
        public string GetString(int size)
        {
            byte[] b = new byte[size];
            for (int i = 0; i < size; i++) { b[i] = GetByte(); }
            string s = System.Text.Encoding.ASCII.GetString(b).ToString();
            if (s.IndexOf('\0') >= 0)
                s = s.Substring(0, s.IndexOf('\0'));
            return s;
        }
        /// <summary>
        /// size counts UTF-16 characters, so 2 * size bytes are consumed, and the text is cut at
        /// the first NUL.
        /// </summary>
        public string GetUnicodeString(int size)
        {
            byte[] b = new byte[size * 2];
            for (int i = 0; i < size * 2; i++) { b[i] = GetByte(); }
            string s = System.Text.Encoding.Unicode.GetString(b).ToString();
            if (s.IndexOf('\0') >= 0)
                s = s.Substring(0, s.IndexOf('\0'));
            return s;
        }
        /// <summary>
        /// Each glyph is a 2-byte Int16 widened to Int32, so the call advances 2 * size bytes.
        /// </summary>
        public System.Int32[] GetGlyphs(int size)
        {
            Int32[] res = new System.Int32[size];
            for (int i = 0; i < size; i++) { res[i] = GetInt16(); }
            return res;
        }

        /// <summary>
        /// Reads 2-byte units until a NUL character appears, leaving Position just after the
        /// terminator and returning the text before it.
        /// </summary>
        public string GetUnicodeString()
        {
            string res = "";
            while (true)
            {
                byte[] b2 = new byte[2];
                b2[0] = GetByte();
                b2[1] = GetByte();
                res += System.Text.Encoding.Unicode.GetString(b2).ToString();
                if (res.IndexOf('\0') >= 0) break;
            }
            return res.Substring(0, res.IndexOf('\0'));
        }

        /// <summary>
        /// Extracts count bits starting at bit offset. For example, b = 214 (11010110b), offset 2
        /// and count 3 give 214 &gt;&gt; 2 = 53, and 53 &amp; 7 = 5.
        /// </summary>
        public static int GetBits3(int b, int offset, int count)
        {
            return (b >> offset) & ((1 << count) - 1);
        }
        /// <summary>
        /// True when every bit of checkValue is set in source. For example, source 6 with 2 is
        /// true, and with 9 is false. A checkValue of 0 is always true.
        /// </summary>
        public bool IsContains(UInt32 source, object checkValue)
        {
            UInt64 mask = Convert.ToUInt64(checkValue);
            return (source & mask) == mask;
        }
        /// <summary>
        /// Uses invariant culture so that GetFloatArrayAttribute can parse the comma list back
        /// regardless of locale.
        /// </summary>
        public string GetFloatArray(int count)
        {
            string res = "";
            for (int i = 0; i < count; i++)
            {
                res += GetFloat().ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (i < count - 1) res += ",";
            }
            return res;
        }
        public float[] GetFloatArrayAttribute(string name)
        {
            string[] str = this[name].ToString().Split(new char[] { ',' });
            float[] res = new float[str.Length];
            for (int i = 0; i < str.Length; i++) res[i] = float.Parse(str[i], System.Globalization.CultureInfo.InvariantCulture);
            return res;
        }
        public string GetInt32Array(int count)
        {
            string res = "";
            for (int i = 0; i < count; i++)
            {
                res += GetInt32().ToString();
                if (i < count - 1) res += ",";
            }
            return res;
        }



        /// <summary>
        /// Copies Marshal.SizeOf(t) bytes into a pinned buffer, marshals the struct from it,
        /// unpins, and then advances Position by the same size.
        /// </summary>
        public object GetStruct(Type t)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(t);
            byte[] readBuffer = new byte[size];
            System.Array.Copy(DataArray, Position, readBuffer, 0, size);
            System.Runtime.InteropServices.GCHandle ptr = System.Runtime.InteropServices.GCHandle.Alloc(readBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);
            object res = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr.AddrOfPinnedObject(), t);
            ptr.Free();
            Position += size;
            return res;
        }

        /// <summary>
        /// When biClrUsed is 0, the table size is implied by the bit count: 1, 4 or 8 bits give 2,
        /// 16 or 256 entries. Other depths read no table and leave bmiColors null.
        /// </summary>
        public Win32.BITMAPINFO GetBITMAPINFO()
        {
            Win32.BITMAPINFOHEADER bih = (Win32.BITMAPINFOHEADER)GetStruct(typeof(Win32.BITMAPINFOHEADER));
            UInt64 colors = (UInt64)bih.biClrUsed;
            if (colors == 0)
            {
                switch (bih.biBitCount)
                {
                    case 1:
                        colors = 2;
                        break;
                    case 4:
                        colors = 16;
                        break;
                    case 8:
                        colors = 256;
                        break;
                }
            }
            Win32.BITMAPINFO res = new Win32.BITMAPINFO();
            res.bmiHeader = bih;
            res.bmiColors = null;
            if (colors > 0)
            {
                Win32.RGBQUAD[] bc = new Win32.RGBQUAD[colors];
                for (UInt64 i = 0; i < colors; i++)
                {
                    bc[i] = (Win32.RGBQUAD)this.GetStruct(typeof(Win32.RGBQUAD));
                }
                res.bmiColors = bc;
            }
            return res;
        }
        #endregion

        /// <summary>
        /// Matching is by suffix of ClassName, which the parent constructor sets to ToString(). The
        /// search checks this writer first, then each ancestor.
        /// </summary>
        protected EMFXmlWriter GetGrandParent(string className)
        {
            if (this["ClassName"].ToString().EndsWith(className)) return this;
            if (m_Parent == null)
                return null;
            return m_Parent.GetGrandParent(className);
        }

        /// <summary>
        /// Depth-first over the attribute table in Hashtable enumeration order. The first match
        /// wins, and this writer is checked before its children.
        /// </summary>
        protected EMFXmlWriter GetGrandChild(string className)
        {
            if (this["ClassName"].ToString().EndsWith(className)) return this;
            foreach (object o in this.Attributes.Values)
            {
                if (o is EMFXmlWriter)
                {
                    EMFXmlWriter child = (o as EMFXmlWriter).GetGrandChild(className);
                    if (child != null) return child;
                }
            }
            return null;
        }






        /// <summary>
        /// Stricter than operator ==: the runtime types must also match exactly before the Hash
        /// strings are compared.
        /// </summary>
        public override bool Equals(object o)
        {
            EMFXmlWriter n = o as EMFXmlWriter;
            if (n == null || n.GetType() != this.GetType())
                return false;
            if (n["Hash"] != null && this["Hash"] != null)
                if (n["Hash"].ToString().Equals(this["Hash"].ToString())) return true;
            return false;
        }

        /// <summary>
        /// Null only for writers built with the parameterless constructor, which act as roots.
        /// </summary>
        private EMFXmlWriter m_Parent;
        public EMFXmlWriter Parent { get { return this.m_Parent; } }


    }
}
