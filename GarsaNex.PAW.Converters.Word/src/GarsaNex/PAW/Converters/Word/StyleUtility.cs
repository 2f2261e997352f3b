/*
 * Walks a Word document through COM interop and records, for each style it finds, the paragraph
 * and word ranges that use it. The results are cached per document full name in a synchronized
 * static table. The first call to GetStyles or GetStyleUsage for a document runs
 * LoadStyleInDocument. That method sizes the range lists from page, word and section metrics, then
 * passes each section to ProcessRangeStyle. Paragraphs whose range reports a character style go to
 * AddRangeStyle; the others go to AddRangeWordStyles, which records the paragraph style and then
 * each word range. ResetDocumentData clears both static caches; nothing else refreshes a document
 * that is already cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GarsaNex.PAW.Common;
using SDocWord = Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Word;
using Style = Microsoft.Office.Interop.Word.Style;

namespace GarsaNex.PAW.Converters.Word
{
    public class StyleUtility
    {
		/// <summary>
		/// Keyed by Document.FullName with DocumentStyles values, and written only by
		/// LoadStyleInDocument after every section has been scanned, so a failed load caches
		/// nothing.
		/// </summary>
		static readonly Hashtable _documentStyles = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Lưu paragraphs có ranges chứa CharacterStyle
		/// Key: paragraph ID
		/// </summary>
		public static readonly Dictionary<string, ParagraphsWithCharStyle> ParagraphsWithCharStyles = new Dictionary<string, ParagraphsWithCharStyle>();
		
		/// <summary>
		/// Class để lưu thông tin paragraph có CharacterStyle trong ranges
		/// </summary>
		public class ParagraphsWithCharStyle
		{
			/// <summary>
			/// Id comes from Paragraph.GetID(); Start and End are the paragraph range's character
			/// positions within the story named by Story.
			/// </summary>
			public string Id { get; set; }
			public SDocWord.WdStoryType Story { get; set; }
			public int Start { get; set; }
			public int End { get; set; }
		}

        public string StyleId { get; set; }
        public string Type { get; set; }
        public string DefaultStyle { get; set; }
        public string Name { get; set; }
        public string BasedOn { get; set; }
        public string CustomStyle { get; set; }
        public string LinkedStyleName { get; set; }
        public string OriginalName { get; set; }
        /// <summary>
        /// Not set by the constructor; AddRangeWordStyles accepts null here and reads only its Name
        /// in the heading test.
        /// </summary>
        public StyleUtility BaseStyle { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// OriginalName begins equal to name, while Name is the key used in DocumentStyles.Styles
        /// and in GetStyleUsage lookups.
        /// </summary>
        public StyleUtility(string styleId, string type, string defaultStyle, string name, string basedOn, string customStyle, string linkedStyleName, string color)
        {
            StyleId = styleId;
            Type = type;
            DefaultStyle = defaultStyle;
            Name = name;
            OriginalName = name;
            BasedOn = basedOn;
            CustomStyle = customStyle;
            LinkedStyleName = linkedStyleName;
            Color = color;
        }


		/// <summary>
		/// Pairs one style with every range recorded for it, preallocating the list to the capacity
		/// estimated for the document.
		/// </summary>
		internal class StyleUsage
		{
			public StyleUtility Style;
			public List<RangeInfo> StyleRangeList;

			private readonly int _estimatedCapacity = 0;
			
			public StyleUsage(int estimatedCapacity)
			{
				_estimatedCapacity = estimatedCapacity;
				StyleRangeList = new List<RangeInfo>(_estimatedCapacity);
			}
		}

		/// <summary>
		/// Styles maps StyleUtility.Name to StyleUsage; every writer in this class locks the
		/// DocumentStyles instance before reading or inserting an entry.
		/// </summary>
		internal class DocumentStyles
		{
			public Hashtable Styles = new Hashtable();

			private readonly int _estimatedRangesPerStyle;

			public DocumentStyles(int pageCount, int wordCount, int sectionCount)
			{
				_estimatedRangesPerStyle = CalculateOptimalCapacity(pageCount, wordCount, sectionCount);
			}
			
			/// <summary>
			/// Example: 3000 words and 2 sections give avgWordsPerRange = min(10, max(5, 4)) = 5,
			/// so the estimate is 600; 30 pages with no word count give 3000.
			/// </summary>
			private int CalculateOptimalCapacity(int pages, int words, int sections)
			{
				// Based on document characteristics, estimate optimal capacity
				int estimate;
				
				if (words > 0)
				{
					// For documents with word count, estimate based on content density
					// Assume average 5-10 words per range
					int avgWordsPerRange = Math.Min(10, Math.Max(5, sections * 2));
					// Integer division, so 120 words in 1 section gives 120 / 5 = 24, which the
					// bounds below raise to 50; 500000 words / 5 = 100000 is cut to 20000.
					estimate = words / avgWordsPerRange;
				}
				else if (pages > 0)
				{
					// Fallback to page-based estimation
					if (pages <= 10)
						estimate = pages * 50;
					else if (pages <= 50)
						estimate = pages * 100;
					else
						estimate = pages * 200;
				}
				else
				{
					// Minimal document
					estimate = Math.Max(100, sections * 500);
				}
				
				// Apply bounds
				return Math.Max(50, Math.Min(20000, estimate));
			}
			
			public int GetEstimatedCapacity()
			{
				return _estimatedRangesPerStyle;
			}
		}

		private struct DocumentMetrics
		{
			public int PageCount;
			public int WordCount;
			public int SectionCount;
		}

		/// <summary>
		/// Both caches are static and shared by every document, so this drops the data for all
		/// documents at once.
		/// </summary>
		public static void ResetDocumentData()
		{
			_documentStyles.Clear();
			ParagraphsWithCharStyles.Clear();
		}

		/// <summary>
		/// Resolves one style for a range that has a character style. It tries the style ID in the
		/// range's own WordOpenXML first, then the ID in its first paragraph's XML, and finally the
		/// paragraph style's localized name. It then appends the range to that style's list,
		/// creating the StyleUsage the first time the style appears.
		/// </summary>
		private static void AddRangeStyle( DocumentStyles docStyles, SDocWord.Range r, SDocWord.Document doc )
		{
			string styleID = null;
			string localizedName = null;

			// Xác định phần tử cha
			try {
				styleID = XMLUtilities.GetStyleID(r.WordOpenXML);
				if ( string.IsNullOrWhiteSpace(styleID) && r.Paragraphs.Count > 0 )
				{
					// Word collections are 1-based, so index 1 is the first paragraph.
					SDocWord.Paragraph para = r.Paragraphs[1];
					styleID = XMLUtilities.GetStyleID(para.Range.WordOpenXML);
					ComCleanup.ReleaseComObject(para);
				}
			}
			catch (COMException) {}

			if (string.IsNullOrWhiteSpace(styleID))
			{
				try
				{
					object oParaStyle = r.ParagraphStyle;
					// Gốc của paragraph cha
					SDocWord.Style parentPara = oParaStyle as Style;
					if (parentPara != null)
					{
						// Lấy tên thực tế của paragraph cha
						localizedName = parentPara.NameLocal?.Replace(" Char", "").Replace(" Zchn", "");
						ComCleanup.ReleaseComObject(parentPara);
					}
					else if (r.Paragraphs.Count > 0)
					{
						SDocWord.Paragraph para = r.Paragraphs[1];
						object oStyle = para.get_Style();
						SDocWord.Style paraStyle = oStyle as Style;
						if (paraStyle != null)
						{
							localizedName = paraStyle.NameLocal?.Replace(" Char", "").Replace(" Zchn", "");
							ComCleanup.ReleaseComObject(paraStyle);
						}
						ComCleanup.ReleaseComObject(para);
					}
				}
				catch (COMException) {}
			}

			// A range that matches neither an ID nor a name is counted under "normal"; if "normal"
			// is not in the cache either, the range is not recorded.
			var sta = StyleCache.FindStyle(localizedName, styleID)
			                   ?? StyleCache.FindStyle("normal", "normal");
			if (sta != null)
			{
				lock ( docStyles )
				{
					StyleUsage sku = docStyles.Styles[ sta.Name ] as StyleUsage;
					if ( sku == null )
					{
						sku = new StyleUsage(docStyles.GetEstimatedCapacity());
						sku.Style = sta;
						docStyles.Styles[sta.Name] = sku;
					}
					sku.StyleRangeList.Add( new RangeInfo( r ) );
				}
			}
		}

		/// <summary>
		/// Records the paragraph-level style, then walks every word range of the paragraph and
		/// files each word under its own style. Adjacent words can be merged into one range, and a
		/// TOC paragraph with a hyperlink word is recorded once as a whole. The paragraph's
		/// position is saved in ParagraphsWithCharStyles when any word's style names contain
		/// "Heading".
		/// </summary>
		private static void AddRangeWordStyles( DocumentStyles docStyles, SDocWord.Paragraph para, string openXML )
		{
			bool gbMergeRange = true;
			bool hasRangeWithCharStyle = false;  // Đánh dấu nếu tìm thấy Range với CharacterStyle
			var paraRange = para.Range;

			string localizedName = null;
			string styleId = null;

			// Word 365: Range.WordOpenXML trả về <w:pStyle> cho paragraph directStyle và <w:rStyle> được viết cho characterStyle
			try {
				styleId = XMLUtilities.GetStyleID(openXML);
				if ( string.IsNullOrWhiteSpace(styleId) )
				{
					SDocWord.Paragraph pr = paraRange.Paragraphs[ 1 ];
					styleId = XMLUtilities.GetStyleID(openXML);
					ComCleanup.ReleaseComObject(pr);
				}
			} catch (COMException) {}

			if (string.IsNullOrWhiteSpace(styleId))
			{
				try
				{
					object oStyle = paraRange.get_Style();
					SDocWord.Style paraStyle = oStyle as Style;
					if (paraStyle != null)
					{
						localizedName = paraStyle.NameLocal?.Replace(" Char", "").Replace(" Zchn", "");
						ComCleanup.ReleaseComObject(paraStyle);
					}
				}
				catch (COMException) {}
			}

			StyleUtility st = StyleCache.FindStyle(localizedName, styleId);

			bool isParaTOC = false;

			// Only paragraph-type styles are recorded for the whole paragraph; isParaTOC then
			// marks that this style is already recorded, so words with the same style are skipped
			// below.
			if ( st != null && st.Type == "paragraph" )
			{
				lock ( docStyles )
				{
					StyleUsage sku = docStyles.Styles[ st.Name ] as StyleUsage;
					if ( sku == null )
					{
						sku = new StyleUsage(docStyles.GetEstimatedCapacity());
						sku.Style = st;
						docStyles.Styles[ st.Name ] = sku;
					}
					sku.StyleRangeList.Add( new RangeInfo( paraRange ) );
				}
				isParaTOC = true;
			}

			SDocWord.Words wordsCollection = null;
			try
			{
				wordsCollection = paraRange.Words;
				int n = wordsCollection.Count;

				// Skips words that are blank or that contain "\r\a", Word's end-of-cell marker in
				// tables.
				foreach ( SDocWord.Range wRange in para.Range.Words )
				{
					try
					{
						if ( string.IsNullOrWhiteSpace( wRange.Text ) || wRange.Text.Contains( "\r\a" ) )
							continue;

						// Word 365: Range.WordOpenXML trả về <w:pStyle> cho paragraph directStyle và <w:rStyle> được viết cho characterStyle
						string rangeStyleId = XMLUtilities.GetStyleID(wRange.WordOpenXML);
						string rangeStyleName = null;

						if ( string.IsNullOrWhiteSpace(rangeStyleId) )
						{
							try
							{
								object oRStyle = wRange.get_Style();
								SDocWord.Style rStyle = oRStyle as Style;
								if (rStyle != null)
								{
									rangeStyleName = rStyle.NameLocal?.Replace(" Char", "").Replace(" Zchn", "");
									ComCleanup.ReleaseComObject(rStyle);
								}
							}
							catch (COMException) {}
						}

						StyleUtility istr = StyleCache.FindStyle( rangeStyleName, rangeStyleId )
						                    ?? StyleCache.FindStyle( "normal", "normal" );

						if ( istr == null ) continue;

						// The flag is set when the style Name, the range style ID, OriginalName or
						// the base style's Name contains "Heading", ignoring case; otherwise
						// nothing changes.
						if ( istr.Name.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 &&
						     ( string.IsNullOrWhiteSpace( rangeStyleId ) || rangeStyleId.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) &&
						     ( string.IsNullOrWhiteSpace( istr.OriginalName ) || istr.OriginalName.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) &&
						     ( istr.BaseStyle == null || string.IsNullOrWhiteSpace( istr.BaseStyle.Name ) || istr.BaseStyle.Name.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) )
						{
						}
						else
							hasRangeWithCharStyle = true;	// Tìm thấy Range với CharacterStyle

						lock ( docStyles )
						{
							StyleUsage sku = docStyles.Styles[ istr.Name ] as StyleUsage;
							if ( sku == null )
							{
								sku = new StyleUsage(docStyles.GetEstimatedCapacity());
								sku.Style = istr;
								docStyles.Styles[ istr.Name ] = sku;
							}

							if ( istr.Name.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 &&
							     ( string.IsNullOrWhiteSpace( rangeStyleId ) || rangeStyleId.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) &&
							     ( string.IsNullOrWhiteSpace( istr.OriginalName ) || istr.OriginalName.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) &&
							     ( istr.BaseStyle == null || string.IsNullOrWhiteSpace( istr.BaseStyle.Name ) || istr.BaseStyle.Name.IndexOf( "Heading", StringComparison.OrdinalIgnoreCase ) < 0 ) )
							{
							}
							else
							{
								hasRangeWithCharStyle = true;
							}

							bool gbBreak = false;

							// Merging starts only once gbMergeRange is false, that is, after a
							// word of this paragraph has been added. It needs the style's last
							// range to be in the same story and to end no more than 2 characters
							// before this word. For example, End 40 and Start 42 merge, because 40
							// < 40 is false, while Start 43 does not.
							if ( !gbMergeRange && sku.StyleRangeList.Count > 0 )
							{
								RangeInfo r = sku.StyleRangeList[ sku.StyleRangeList.Count - 1 ];
								if ( r.StoryType == wRange.StoryType &&
								     !( r.End < wRange.Start - 2 ) )
								{
									SDocWord.Range mergeRange = null;
									try
									{
										mergeRange = wRange.Duplicate;
										// The merged range runs from the previous range's start to
										// the end of the current word and replaces the last list
										// entry.
										mergeRange.Start = r.Start;
										sku.StyleRangeList[ sku.StyleRangeList.Count - 1 ] = new RangeInfo( mergeRange );
										// Giải phóng range cũ
										if (r.RangeObj != null) ComCleanup.ReleaseComObject(r.RangeObj);
										gbBreak = true;
									}
									catch (COMException)
									{
										// Nếu duplicate fail, chỉ đơn giản thêm range mới
										gbBreak = false;
									}
									finally
									{
										if (mergeRange != null) ComCleanup.ReleaseComObject(mergeRange);
									}
								}
							}

							// TOC có phần tử cha cha style, chỉ thêm 1 lần
							if ( !gbBreak && st != null && !string.IsNullOrWhiteSpace( styleId ) && !string.IsNullOrWhiteSpace( rangeStyleId ) && st.Name.IndexOf( "toc", StringComparison.OrdinalIgnoreCase ) >= 0 && rangeStyleId.IndexOf( "hyperlink", StringComparison.OrdinalIgnoreCase ) >= 0 )
							{
								// In a TOC-named paragraph, a word with a hyperlink style ID makes
								// the whole paragraph range be recorded once, and break leaves the
								// word loop; the finally block still releases the current word.
								SDocWord.Range wR = para.Range;
								sku.StyleRangeList.Add( new RangeInfo( wR ) );
								ComCleanup.ReleaseComObject(wR);
								gbMergeRange = false;
								gbBreak = true;
								break;
							}

							// Nếu kiểu phù hợp và phần tử cha cha có cùng tên thì bỏ qua
							if ( !gbBreak && st != null && istr != null && isParaTOC && string.Equals( st.Name, istr.Name, StringComparison.OrdinalIgnoreCase ) )
							{
								// A word whose style equals the paragraph style already recorded
								// at paragraph level is not added again.
								gbBreak = true;
							}

							if ( !gbBreak )
							{
								sku.StyleRangeList.Add( new RangeInfo( wRange ) );
								gbMergeRange = false;
							}
						}
					}
					finally
					{
						// The RangeInfo is built before this release, and every word range is
						// released whether it was recorded, skipped or merged.
						if (wRange != null) ComCleanup.ReleaseComObject(wRange);
					}
				}
			}
			finally
			{
				if (wordsCollection != null) ComCleanup.ReleaseComObject(wordsCollection);
			}

			// Lưu paragraph nếu có ranges với CharacterStyle
			if (hasRangeWithCharStyle)
			{
				// Keyed by paragraph ID, so a later paragraph with the same ID overwrites the
				// earlier entry.
				ParagraphsWithCharStyles[para.GetID()] = new ParagraphsWithCharStyle
				{
					Id = para.GetID(),
					Story = paraRange.StoryType,
					Start = paraRange.Start,
					End = paraRange.End
				};
			}
		}

		/// <summary>
		/// Loads the document on first use, then returns one StyleUtility for each distinct style
		/// recorded. It reports progress per style and, in the finally block, always reports (-1,
		/// -1, null) to end the status. It returns null when no DocumentStyles is stored under the
		/// document's full name.
		/// </summary>
		public static List<StyleUtility> GetStyles( SDocWord.Document document )
		{
            var document1 = document.FullName;
            if (!_documentStyles.ContainsKey(document1))
            {
                LoadStyleInDocument(document);
            }

            DocumentStyles dks = _documentStyles[document1] as DocumentStyles;
            if ( dks == null ) return null;
			
			List<StyleUtility> l = new List<StyleUtility>();
			// Counted before the loop so the progress total equals the number of styles that will
			// be added.
			int styleCount = dks.Styles.Values.Cast<StyleUsage>().Count(u => u.Style != null);
			int currentStyleIndex = 0;

            try
            {
				foreach ( StyleUsage u in dks.Styles.Values )
				{
				   	if ( u?.Style == null ) continue;
				   	Globals.StatusEvent?.Invoke( ++currentStyleIndex, styleCount, ResourceManager.GetString( "MSG_LOADING_STYLES_USAGES" ) );
				   	l.Add( u.Style );
				}
			}
			finally
			{
				Globals.StatusEvent?.Invoke( -1, -1, null );
			}
			
			return l;
		}

		/// <summary>
		/// Tries ComputeStatistics first, then Content.Information and Words.Count, and falls back
		/// to zeros. If reading the section count throws, everything becomes 10 pages, 0 words and
		/// 1 section, which DocumentStyles turns into a capacity of 10 * 50 = 500.
		/// </summary>
		private static DocumentMetrics GetDocumentMetrics( SDocWord.Document document )
		{
			DocumentMetrics metrics = new DocumentMetrics();
			
			try
			{
				try
				{
					// Thử sử dụng phương pháp nhanh với ComputeStatistics
					metrics.PageCount = document.ComputeStatistics( SDocWord.WdStatistic.wdStatisticPages, false );
					metrics.WordCount = document.ComputeStatistics( SDocWord.WdStatistic.wdStatisticWords, false );
				}
				catch
				{
					// Sử dụng phương pháp thay thế
					try
					{
						metrics.PageCount = document.Content.Information[ WdInformation.wdNumberOfPagesInDocument ];
						metrics.WordCount = document.Words.Count;
					}
					catch
					{
						metrics.PageCount = 0;
						metrics.WordCount = 0;
					}
				}

				metrics.SectionCount = document.Sections.Count;
			}
			catch
			{
				// Default values if the document can't be read
				metrics.PageCount = 10;
				metrics.WordCount = 0;
				metrics.SectionCount = 1;
			}

			return metrics;
		}

		/// <summary>
		/// Scans the sections in order and stores the result only after all of them succeed; an
		/// exception is logged and rethrown, so the next call tries the load again.
		/// </summary>
		private static void LoadStyleInDocument( SDocWord.Document document )
		{
			var document1 = document.FullName;
			
			// Get document metrics using helper method
			DocumentMetrics metrics = GetDocumentMetrics(document);

			DocumentStyles dks = new DocumentStyles(metrics.PageCount, metrics.WordCount, metrics.SectionCount);

			try
			{
				int n = document.Sections.Count;
				for ( int i = 1; i <= n; i++ )
				{
					SDocWord.Section s = null;
					try
					{
						s = document.Sections[ i ];
						// Progress is reported as i * 10 out of n * 100; for example, section 3 of
						// 5 reports 30 of 500.
						Globals.StatusEvent?.Invoke( i * 10, n * 100, string.Format( "{0} {1}/{2} ...", ResourceManager.GetString( "MSG_LOADING_STYLES_IN_PAGE" ), i, n ) );
						ProcessRangeStyle( s.Range, dks, document );
					}
					finally
					{
						if (s != null) ComCleanup.ReleaseComObject(s);
					}
				}
				_documentStyles[ document1 ] = dks;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				throw;
			}
			finally
			{
				Globals.StatusEvent?.Invoke( -1, -1, null );
			}
		}

		/// <summary>
		/// Processes paragraphs in batches of 500 and sends each one to the word-level or
		/// range-level path depending on its character style. A COMException on one paragraph skips
		/// only that paragraph.
		/// </summary>
		private static void ProcessRangeStyle( SDocWord.Range range, StyleUtility.DocumentStyles docStyles, SDocWord.Document document )
		{
			SDocWord.Paragraphs paragraphs = null;
			try
			{
				paragraphs = range.Paragraphs;
				int n = paragraphs.Count;
				const int BATCH = 500;  // Xử lý mỗi batch 500 paragraphs
				for ( int i = 1; i <= n; i += BATCH )
				{
					int end = Math.Min(i + BATCH - 1, n);
					for ( int j = i; j <= end; j++ )
					{
						SDocWord.Paragraph para = null;
						try
						{
							para = paragraphs[ j ];
							SDocWord.Range r = para.Range;
							// Paragraphs with empty text are skipped; the finally block below
							// still releases para.
							if ( StringUtility.IsStringEmpty( r.Text ) ) continue;

							object cs = null;
							try
							{
								// A failure to read CharacterStyle is treated as no character
								// style, which sends the paragraph to the word-level path.
								cs = r.CharacterStyle;
							}
							catch ( COMException ) { }

							// Nếu toàn bộ paragraph không có CharacterStyle, cần kiểm tra các ranges
							if ( cs == null )
							{
								// Xử lý Paragraph
								var wordOpenXML = r.WordOpenXML;
								// Lấy style của paragraph và range đầu tiên của paragraph, kiểm tra XML
								AddRangeWordStyles( docStyles, para, wordOpenXML );
							}
							else
							{
								// Xử lý Range
								AddRangeStyle( docStyles, r, document );
								ComCleanup.ReleaseComObject(cs);
							}
						}
						catch ( COMException ) { }
						finally
						{
							if (para != null) ComCleanup.ReleaseComObject(para);
						}
					}
					
					// Force GC mỗi 4000 paragraphs để release COM objects nhanh hơn
					if ( i % 4000 == 1 )
					{
						// i takes the values 1, 501, 1001 and so on, so i % 4000 == 1 holds after
						// the batches starting at 1, 4001, 8001 and so on, forcing a collection so
						// released COM wrappers are finalized.
						GC.Collect();
						GC.WaitForPendingFinalizers();
					}
				}
			}
			finally
			{
				if (paragraphs != null) ComCleanup.ReleaseComObject(paragraphs);
			}
		}

		public static List<RangeInfo> GetStyleUsage( Document document, Style style )
		{
			// Only " Char" is stripped here, and the result is used directly as the Styles key, so
			// a match depends on it being equal to a StyleUtility.Name.
			string localizedName = style.NameLocal.Replace(" Char", "");
			return GetStyleUsageInternal( document, localizedName );
		}

		public static List<RangeInfo> GetStyleUsage( Document document, StyleUtility style )
		{
			// Looks up by Name first and falls back to StyleId only when the name finds nothing.
			List<RangeInfo> il = GetStyleUsageInternal( document, style.Name );
			if ( il == null && !string.IsNullOrEmpty( style.StyleId ) )
				il = GetStyleUsageInternal( document, style.StyleId );
			return il;
		}

		/// <summary>
		/// Returns the cached list itself rather than a copy, so changes made by a caller affect
		/// later lookups; a missing key yields null through the Hashtable indexer.
		/// </summary>
		private static List<RangeInfo> GetStyleUsageInternal( Document document, string styleKey )
		{
            var document1 = document.FullName;
            if (!_documentStyles.ContainsKey(document1))
            {
                LoadStyleInDocument(document);
            }

			DocumentStyles dks = _documentStyles[ document1 ] as DocumentStyles;
			StyleUsage u = dks?.Styles[ styleKey ] as StyleUsage;
			if ( u != null )
				return u.StyleRangeList;
			return null;
		}
    }
}
