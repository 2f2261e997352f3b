using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Globalization;
using GarsaNex.PAW.EmfParser;
using System.Security.Cryptography;
using log4net;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF
{
	/// <summary>
	/// Основной класс для конвертирования EMF файлов в PDF
	/// Описывает все доступные (и недоступные) записи EMF файлов
	/// 
	/// Методы конвертирования записей в PDF формат здесь не поддерживаются. 
	/// Их реализация перенесена в наследующие типы, по одному метод на запись.
	/// </summary>	
	public abstract class EMFXmlWriter
	{
        protected ILog Logger
        {
            get { return LogManager.GetLogger(this.GetType()); }
        }

		/// <summary>
		/// разобраная в EXML при помощи парсера запись EMF файла
		/// </summary>
		public XmlNode m_xNode;
		/// <summary>
		/// родительская запись
		/// </summary>
		EMFXmlWriter m_Parent;	

		/// <summary>
		/// Сериализация записи
		/// </summary>
		/// <param name="name">имя записи</param>
		/// <param name="xParent">родительская запись</param>
		public void ExportToEXML(string name, XmlNode xParent)
		{
			m_xNode = xParent.OwnerDocument.CreateNode(XmlNodeType.Element, name, "");			
			System.Collections.IDictionaryEnumerator eAttrib = Attributes.GetEnumerator();
			while (eAttrib.MoveNext())
			{
				if (eAttrib.Value is EMFXmlWriter)
				{
					(eAttrib.Value as EMFXmlWriter).ExportToEXML(eAttrib.Key.ToString(), m_xNode);
				}
				else
				{
					XmlAttribute xAttrib = xParent.OwnerDocument.CreateAttribute(eAttrib.Key.ToString());					
					xAttrib.Value = eAttrib.Value.ToString();
					m_xNode.Attributes.Append(xAttrib);
				}
			}
			xParent.AppendChild(m_xNode);
		}
		/// <summary>
		/// Флаг, указывающий на записи, которые не будут присутствовать в конечном PDF файле
		/// </summary>
		public virtual bool SkippedRecords
		{
			get { return m_Parent.SkippedRecords; }
			set { m_Parent.SkippedRecords = value; }
		}
		/// <summary>
		/// Флаг ошибки
		/// </summary>
		public virtual bool Error
		{
			get { return m_Parent.Error; }
			set { m_Parent.Error = value; }
		}
		/// <summary>
		/// Шаблон для текста PDF
		/// </summary>
		public virtual PdfTemplate CB
		{
			get { return m_Parent.CB; }
			set { m_Parent.CB = value; }
		}
		/// <summary>
		/// разобраный EMF файл
		/// </summary>
		public virtual EMFParser Parser
		{
			get { return m_Parent.Parser; }
		}
		/// <summary>
		/// PDF поток
		/// </summary>
		public virtual PdfOptimizedWriter Writer
		{
			get { return m_Parent.Writer; }
			set { m_Parent.Writer = value;  }
		}
		/// <summary>
		/// Разрешение изображений в PDF
		/// </summary>
		public virtual float PPI
		{
			get { return m_Parent.PPI; }
		}
		/// <summary>
		/// Аттрибуты записи
		/// </summary>
		Hashtable Attributes = new Hashtable();
		/// <summary>
		/// Доступ к атрибутуму записи по имени
		/// </summary>
		/// <param name="name">имя</param>		
		public object this[string name]
		{
			get			{
				return Attributes[name];				
			}
			set			{
                Attributes[name] = value;				
			}
		}
		/// <summary>
		/// Добавляет еnумерированый аттрибут
		/// </summary>
		/// <param name="attName"></param>
		/// <param name="enumValue"></param>
		public void AddEnumAttribute(string attName, object enumValue)
		{
			this[attName] = enumValue;
			this[attName + "ID"] = (int)enumValue;
		}
		/// <summary>
		/// Получает числове значение аттрибута 
		/// </summary>
		/// <param name="attName">имя аттрибута</param>
		/// <returns>значение аттрибута</returns>
		public int GetInt32Attribute(string attName)
		{
			return int.Parse(this[attName].ToString());
		}
		/// <summary>
		/// Получает числове значение аттрибута 
		/// </summary>
		/// <param name="attName">имя аттрибута</param>
		/// <returns>значение аттрибута</returns>
		public int GetInt16Attribute(string attName)
		{
            return short.Parse(this[attName].ToString());
        }
		/// <summary>
		/// Получает числове значение аттрибута 
		/// </summary>
		/// <param name="attName">имя аттрибута</param>
		/// <returns>значение аттрибута</returns>
		public float GetFloatAttribute(string attName)
		{
			return float.Parse(this[attName].ToString());
		}
		/// <summary>
		/// Получает числове значение аттрибута 
		/// </summary>
		/// <param name="attName">имя аттрибута</param>
		/// <returns>значение аттрибута</returns>
		public uint GetUINT32Attribute(string attName)
		{
			return uint.Parse(this[attName].ToString());
		}
		/// <summary>
		/// Получает булево значение аттрибута 
		/// </summary>
		/// <param name="attName">имя аттрибута</param>
		/// <returns>значение аттрибута</returns>
		public bool GetBoolAttribute(string attName)
		{
			string val = this[attName].ToString().ToUpper();
			return val.Equals("TRUE") || val.Equals("1");
		}

		/// <summary>
		/// Оператор равенства. 
		/// 
		/// Два объекта считаются равными если у них равны Hash аттрибуты.
		/// Hash постоянен для всех записей внутри одного EMF файла с одинаковыми 
		/// значениями аттрибутов записи. Чем и пользуются методы ETOPDFWriter2
		/// для создания однотипных записей в PDF файле и минимизации размера PDF.
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		/// <returns></returns>
		public static bool operator==(EMFXmlWriter first, EMFXmlWriter second)
		{
			object firstObj = first;
			object secondObj = second;
			if (firstObj == null && secondObj == null)
				return true;
			if (firstObj == null || secondObj == null)
				return false;
			return first["Hash"].ToString() == second["Hash"].ToString();
		}
		/// <summary>
		/// Оператор неравенства
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		/// <returns></returns>
		public static bool operator!=(EMFXmlWriter first, EMFXmlWriter second)
		{
			if (first == second)
				return false;
			return true;
		}
		/// <summary>
		/// Текущее состояние конвертора
		/// </summary>
		public virtual GraphicStateObject GSObject
		{
			get { return m_Parent.GSObject; }
			set { m_Parent.GSObject = value; }
		}
		/// <summary>
		/// Разрешение экрана
		/// </summary>
		public virtual int Inch
		{
			get { return (m_Parent == null) ? 0 : m_Parent.Inch; }
		}
		/// <summary>
		/// Доступ к родительской записи
		/// </summary>
		public EMFXmlWriter Parent
		{
			get { return m_Parent; }
		}		
		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public EMFXmlWriter()
		{
			m_Parent = null;
		}
		/// <summary>
		/// Конструктор записи, принимающий родителя
		/// </summary>
		/// <param name="parent"></param>
		public EMFXmlWriter(EMFXmlWriter parent)
		{
			m_Parent = parent;
			this["ClassName"] = this.ToString();
			if (this.EMFRecordData != null && DataArray != null && DataArray.Length > 0)
			{
				SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
				ASCIIEncoding ascii = new ASCIIEncoding();
				string base64 = Convert.ToBase64String(sha.ComputeHash(DataArray, Position, DataArray.Length - Position));
				base64 += this.ToString();
				this["Hash"] = Convert.ToBase64String(sha.ComputeHash(ascii.GetBytes(base64)));                
			}
		}
		/// <summary>
		/// Запись EMF файла
		/// </summary>		
		public virtual EMFRecordData EMFRecordData
		{
			get { return m_Parent.EMFRecordData; }
			set { m_Parent.EMFRecordData = value; }
		}
		/// <summary>
		/// Массим байтов параметров записи
		/// </summary>
		public byte[] DataArray
		{
			get { return EMFRecordData.DataArray; }
		}
		/// <summary>
		/// Текущая позиция считывания данных из записи
		/// </summary>
		public int Position
		{
			get { return EMFRecordData.Position; }
			set { EMFRecordData.Position = value; }
		}
		/// <summary>
		/// Значение флагов записи EMF
		/// </summary>
		public int Flags
		{
			get { return EMFRecordData.Flags; }
		}
		/// <summary>
		/// Размер параметров записи
		/// </summary>
		public int DataSize
		{
			get { return EMFRecordData.DataSize; }
		}
		/// <summary>
		/// читает изображение из массива параметров записи
		/// </summary>
		/// <param name="size">размер</param>
		/// <returns></returns>
		public Image GetImage(int size)
		{
			MemoryStream ms = new MemoryStream(DataArray, Position, size);
			Position += size;
			return Image.FromStream(ms);
		}
		/// <summary>
		///  переводит изображение в массив байтов
		/// </summary>
		/// <param name="img">изображение</param>
		/// <returns></returns>
		public byte[] GetImageBytes(Image img)
		{
			var bitKey = new MemoryStream();
			img.Save(bitKey, System.Drawing.Imaging.ImageFormat.Png);
			return bitKey.ToArray();
		}
		/// <summary>
		/// читает изображение из массива параметров записи
		/// </summary>
		/// <param name="usage">параметры чтения</param>
		/// <param name="offBmi">смещение байтов источника bytarray</param>
		/// <param name="cbBmi">количество байтов источника bytarray</param>
		/// <param name="offBits">смещение пикселей изображения</param>
		/// <param name="cbBits">количество пикселей изображения</param>
		/// <returns></returns>
		public Bitmap GetBitmap(GarsaNex.PAW.Emf2PDF.EmfRecords.enDIBColors usage, uint offBmi,
			uint cbBmi, uint offBits, uint cbBits)
		{
			if (usage == GarsaNex.PAW.Emf2PDF.EmfRecords.enDIBColors.DIB_PAL_COLORS)
				throw new NotImplementedException();
			Bitmap b = null;
			if (cbBmi > 0)
			{
				Position = (int)offBmi - 8;
				GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER bmih =
					(GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER)this.GetStruct(
						typeof(GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER));
				
				System.Drawing.Imaging.PixelFormat fmt = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
				switch (bmih.biBitCount)
				{
					case 24:
						fmt = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
						break;
					case 8:
						fmt = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
						break;
					case 16:
						fmt = System.Drawing.Imaging.PixelFormat.Format16bppRgb555;
						break;
					case 32:
						fmt = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
						break;
					case 4:
						fmt = PixelFormat.Format4bppIndexed;
						break;
					case 1:
						fmt = PixelFormat.Format1bppIndexed;
						break;
					default:
						throw new NotImplementedException();
				}
				b = new Bitmap(
					bmih.biWidth, Math.Abs(bmih.biHeight), fmt);
				if (bmih.biBitCount <= 8)
				{
					ColorPalette pal = b.Palette;
					int n = Math.Min(bmih.biClrUsed > 0 ? (int)bmih.biClrUsed : 1 << bmih.biBitCount, pal.Entries.Length);
					for (int i = 0; i < n; i++)
					{
						int p = Position + i * 4;
						pal.Entries[i] = Color.FromArgb(DataArray[p + 2], DataArray[p + 1], DataArray[p]);
					}
					b.Palette = pal;
				}
				System.Drawing.Imaging.BitmapData bd = b.LockBits(new Rectangle(0, 0, bmih.biWidth, Math.Abs(bmih.biHeight)),
					System.Drawing.Imaging.ImageLockMode.ReadWrite, b.PixelFormat);

				long capacity = (long)Math.Abs(bd.Stride) * bd.Height;
				int copyCount = (int)Math.Min((long)cbBits, capacity);
				System.Runtime.InteropServices.Marshal.Copy(this.DataArray, (int)offBits - 8, bd.Scan0, copyCount);
				b.UnlockBits(bd);
				if (bmih.biHeight > 0)
					b.RotateFlip(RotateFlipType.Rotate180FlipX);
			}
			return b;
		}

		/// <summary>
		/// Копирует из массива параметров массива байтов заданного размера
		/// </summary>
		/// <param name="size">размер</param>
		/// <returns></returns>
		public byte[] GetByteArray(int size)
		{			
			byte[] buf = new byte[size];
			System.Array.Copy(DataArray, Position, buf, 0, size);
			Position += size;
			return buf;
		}
		public Int16 GetInt16()
		{
            Int16 ret = BitConverter.ToInt16(DataArray, Position);
			Position += 2;
			return ret;
		}
		public float GetSingle()
		{
			float ret = BitConverter.ToSingle(DataArray, Position);
			Position += 4;
			return ret;
		}
		public double GetDouble()
		{
			double ret = BitConverter.ToDouble(DataArray, Position);
			Position += 8;
			return ret;
		}
		public float GetFloat()
		{
			float ret = BitConverter.ToSingle(DataArray, Position);
			Position += 4;
			return ret;
		}
		public UInt32 GetUINT32()
		{
			UInt32 ret = BitConverter.ToUInt32(DataArray, Position);
			Position += 4;
			return ret;
		}
		public UInt16 GetUINT16()
		{
			UInt16 ret = BitConverter.ToUInt16(DataArray, Position);
			Position += 2;
			return ret;
		}
		public int GetInt32()
		{
			int ret = BitConverter.ToInt32(DataArray, Position);
			Position += 4;
			return ret;
		}
        public long GetInt64()
        {
            long ret = BitConverter.ToInt64(DataArray, Position);
            Position += 8;
            return ret;
        }
        public byte GetByte()
		{
			return DataArray[Position++];
		}
		/// <summary>
		/// Копирует из массива параметров ASCII строку
		/// </summary>
		/// <param name="size">размер</param>
		/// <returns></returns>
		public string GetString(int size)
		{			
			byte[] buf = new byte[size];
			for (int i = 0; i < size; i++)
			{
				buf[i] = GetByte();
			}
            string ret = System.Text.Encoding.ASCII.GetString(buf).ToString();
            if (ret.IndexOf('\0') >= 0)
            {
                ret = ret.Substring(0, ret.IndexOf('\0'));
            }
			return ret;
		}
		/// <summary>
		/// Копирует из массива параметров Unicode строку
		/// </summary>
		/// <param name="size">размер</param>
		/// <returns></returns>
		public string GetUnicodeString(int size)
		{			
			byte[] buf = new byte[size * 2];
			for (int i = 0; i < size * 2; i++)
			{				
				buf[i] = GetByte();
			}
            string ret = System.Text.Encoding.Unicode.GetString(buf).ToString();
            if (ret.IndexOf('\0') >= 0)
            {
                ret = ret.Substring(0, ret.IndexOf('\0'));
            }
			return ret;
		}
		
		public int[] GetGlyphs(int size)
		{
			int[] ret = new int[size];
			for (int i = 0; i < size; i++)
			{
				ret[i] = this.GetInt16();
			}
			return ret;
		}

		/// <summary>
		/// Копирует из массива параметров Unicode строку
		/// </summary>
		/// <returns></returns>
		public string GetUnicodeString()
		{
			string val = "";
			do
			{
				byte[] buf = new byte[2];				
				buf[0] = GetByte();
				buf[1] = GetByte();
				val += System.Text.Encoding.Unicode.GetString(buf).ToString();
			} while (val.IndexOf('\0') < 0);
			return val;
		}
		/// <summary>
		/// Функция для считывания битовых масок
		/// 
		/// возвращает count бит начиная с позиции offset
		/// </summary>
		/// <param name="b"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static int GetBits3(int b, int offset, int count)
		{
			return (b >> offset) & ((1 << count) - 1);
		}
		/// <summary>
		/// проверяет наличие комбинации битов в данных
		/// </summary>
		/// <param name="source">source</param>
		/// <param name="checkValue">проверяемая комбинация</param>
		/// <returns></returns>
		public bool IsContains(uint source, object checkValue)
		{
			UInt64 val = (UInt64)checkValue;			
			return (source & val) == val;
		}
		/// <summary>
		/// Считывает из параметров массив float
		/// </summary>
		/// <param name="count">количество</param>
		/// <returns></returns>
		public string GetFloatArray(int count)
		{
			string ret = "";			
			for (int i = 0; i < count; i++)
			{
				ret += GetFloat().ToString(CultureInfo.InvariantCulture);
				if (i < count - 1)
				{
					ret += ",";
				}
			}
			return ret;
		}
		/// <summary>
		/// Считывает float из параметров записи
		/// </summary>
		/// <param name="name">имя</param>
		/// <returns></returns>
		public float[] GetFloatArrayAttribute(string name)
		{			
			char[] sep = {','};
			string[] str_array = this[name].ToString().Split(sep);
			float[] ret = new float[str_array.Length];
			for (int i = 0; i < str_array.Length; i++)
			{
				ret[i] = float.Parse(str_array[i], CultureInfo.InvariantCulture);
			}
			return ret;
		}
		/// <summary>
		/// Читает из записи массив 32 битных целых
		/// </summary>
		/// <param name="count">количество</param>
		/// <returns></returns>
		public string GetInt32Array(int count)
		{
			string ret = "";
			for (int i = 0; i < count; i++)
			{
				ret += GetInt32().ToString();
				if (i < count - 1)
				{
					ret += ",";
				}
			}
			return ret;
		}
		/// <summary>
		/// Произодит кастинг байтов в структуру
		/// </summary>
		/// <param name="t">тип выходной структуры</param>
		/// <returns></returns>
		public object GetStruct(Type t)
		{
			int sz = Marshal.SizeOf(t);
			byte[] buf = new byte[sz];
			System.Array.Copy(DataArray, Position, buf, 0, sz);
			GCHandle h = GCHandle.Alloc(buf, GCHandleType.Pinned);
			object o = Marshal.PtrToStructure(h.AddrOfPinnedObject(), t);
			h.Free();
			Position += sz;
			return o;
		}
		/// <summary>
		/// Читает информацию из параметров записи
		/// </summary>
		/// <returns></returns>
		public GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFO GetBITMAPINFO()
		{
			GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER bmih =
				(GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER)this.GetStruct(
					typeof (GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFOHEADER));
			UInt64 nSize = (UInt64)bmih.biClrUsed;
			if (nSize == 0)
			{
				switch (bmih.biBitCount)
				{
					case 1:
						nSize = 2;
						break;
					case 4:
						nSize = 16;
						break;
					case 8:
						nSize = 256;
						break;
					default:
						break;
				}
			}
			GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFO ret = new GarsaNex.PAW.Emf2PDF.Win32.BITMAPINFO();			
			ret.bmiHeader = bmih;
			ret.bmiColors = null;
			if (nSize > 0)
			{
				GarsaNex.PAW.Emf2PDF.Win32.RGBQUAD[] cl =
					new GarsaNex.PAW.Emf2PDF.Win32.RGBQUAD[nSize];
				for (UInt64 i = 0; i < nSize; i++)
				{
					cl[i] = (GarsaNex.PAW.Emf2PDF.Win32.RGBQUAD)
						this.GetStruct(typeof(GarsaNex.PAW.Emf2PDF.Win32.RGBQUAD));
				}
				ret.bmiColors = cl;
			}
			return ret;
		}
		/// <summary>
		/// ищет родительской запись определенного типа
		/// </summary>
		/// <param name="className"></param>
		/// <returns></returns>
		protected EMFXmlWriter GetGrandParent(string className)
		{			
			if (this["ClassName"].ToString().EndsWith(className))
			{
				return this;
			}
			else
			{
				if (m_Parent == null)
					return null;
				return m_Parent.GetGrandParent(className);
			}			
		}
		/// <summary>
		/// ищет дочерюю запись определенного типа
		/// </summary>
		/// <param name="className"></param>
		/// <returns></returns>
		protected EMFXmlWriter GetGrandChild(string className)
		{
			if (this["ClassName"].ToString().EndsWith(className))
			{
				return this;
			}
			foreach (object obj in this.Attributes.Values)
			{
				if (obj is EMFXmlWriter)
				{
					EMFXmlWriter emf = (obj as EMFXmlWriter).GetGrandChild(className);
					if (emf != null)
						return emf;
				}
			}
			return null;
		}
		/// <summary>
		/// проверяет эквивалентность объекта
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public override bool Equals(object o)
		{
			EMFXmlWriter obj = o as EMFXmlWriter;
			if (obj == null || obj.GetType() != this.GetType())
				return false;
			if (obj["Hash"] != null && this["Hash"] != null
				&& obj["Hash"].ToString().Equals(this["Hash"].ToString()))
				return true;
			return false;
		}
	}
}
