/*
 * Parses an embedded metafile record and renders it into a PdfTemplate. The constructor reads the
 * data type and size, then either parses a placeable WMF header or loads the trailing bytes as a
 * System.Drawing Metafile. GetImageTemplate later turns whichever one was stored into a template.
 * The overridden accessors fall back to the parent's record data and template when this object has
 * none of its own.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
	internal class EmfPlusMetafile : EmBaseObject
	{
		enum enMetafileDataType 
		{
			MetafileDataTypeWmf			    = 0x00000001,
			MetafileDataTypeWmfPlaceable	= 0x00000002,
			MetafileDataTypeEmf			    = 0x00000003,
			MetafileDataTypeEmfPlusOnly	    = 0x00000004,
			MetafileDataTypeEmfPlusDual     = 0x00000005
		}

        EMFParser m_EMFParser;
        public override EMFRecordData EMFRecordData
        {
            get
            {
                if (m_EMFParser == null)
                    return Parent.EMFRecordData;

                return m_EMFParser.RecordData; 
            }
        }

        public override EMFParser Parser
        {
            get { return m_EMFParser; }
        }

        PdfTemplate m_ImageTemplate;
        public override PdfTemplate CB
        {
            get
            {
                if (m_ImageTemplate == null)
                    return Parent.CB;

                return m_ImageTemplate;
            }
            set
            {
                m_ImageTemplate = value;
            }
        }

		public EmfPlusMetafile(EMFXmlWriter parent, string name):base( parent, name)
		{
			enMetafileDataType type = (enMetafileDataType)GetUINT32();
			AddEnumAttribute("Type", type);
			uint size = GetUINT32();
			this["Size"] = size;

			switch(type)
			{
				case enMetafileDataType.MetafileDataTypeWmfPlaceable:
					this["WMFP"] = new WmfPlaceable(this, "WMFP");
					break;

				case enMetafileDataType.MetafileDataTypeEmf:
				case enMetafileDataType.MetafileDataTypeEmfPlusDual:
				case enMetafileDataType.MetafileDataTypeEmfPlusOnly:
				case enMetafileDataType.MetafileDataTypeWmf:
					// The metafile bytes are taken from the end of the record data: with 1000
					// bytes of data and a size of 600, the stream starts at offset 400 and covers
					// 600 bytes.
					if (size > (uint)DataArray.Length)
						throw new InvalidDataException("Metafile data size exceeds the record data.");
					MemoryStream stream = new MemoryStream(DataArray, DataArray.Length-(int)size, (int)size);
					Metafile metaMeta = (Metafile) Metafile.FromStream(stream);
					this["META"] = metaMeta;
					break;
			}
		}

        public PdfTemplate GetImageTemplate()
        {
            if (this["WMFP"] != null)
                return (this["WMFP"] as WmfPlaceable).GetImageTemplate();
            else
            {
                Metafile mEMF = this["META"] as Metafile;
                // A new converter replays the embedded metafile at its own resolution, and the
                // template it drew into is returned.
                EMFConvertor emf = new EMFConvertor(Writer, m_xNode, mEMF.HorizontalResolution, mEMF.VerticalResolution);
                emf.ProcessEMF(mEMF, false);
                return emf.CB;
            }
        }
	}
}
