/*
 * DataPosition records a page number, a character range and a bounding box for a piece of Word
 * text, and each instance takes a new ID from a static counter. CreateDataPositions either yields
 * one position or, for a range with no single language ID, one position per run of characters
 * sharing a LanguageID, splitting the box horizontally between runs. The comparers order positions
 * by range and test whether an offset falls inside one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word {
	public class DataPosition : IComparable<DataPosition> {
		private static int _counter;
		private readonly int _id;
		public BoundingBox RectBoundingBox;
		public BoundingBox LineBoundingBox;
		public int PageNumber;
		public int RangeEnd;
		public int RangeStart;
		public EnRangeTypes RangeType;
		private readonly string text;

		public static int Counter {
			// Reading Counter increments first, so from zero the first ID handed out is 1.
			get => _counter += 1;
			set => _counter = value;
		}

		public float MasterRectTop { get; set; }

		public int ID => _id;

		public static IEnumerable<DataPosition> CreateDataPositions(int pageNumber, int start, int end, EnRangeTypes rtype, BoundingBox bx, Range range, float masterRectTop) {
			if (range.LanguageID == (WdLanguageID)WdConstants.wdUndefined && WordConverter.CharactersCount > 0) {
				var index = 1;
				var startPoint = bx.Left;
				var count = range.Characters.Count;

				while (index <= count) {
					var startRange = range.Characters[index].Start;
					var languageId = range.Characters[index].LanguageID;

					// Leaves index on the first character of the next run, or count + 1 after the
					// last run.
					while (index <= count && range.Characters[index].LanguageID == languageId) {
						index++;
					}

					var endRange = range.Characters[index - 1].End;
					var endPoint = bx.Right;

					// Only a following run gives a split point; the last run extends to bx.Right.
					// For five characters with 1–3 in one language and 4–5 in another, the first
					// box ends at character 4's position, and the second box runs from there to
					// bx.Right.
					if (count >= index) {
						endPoint = (float)range.Characters[index].Information[WdInformation.wdHorizontalPositionRelativeToPage];
					}

					yield return new DataPosition(pageNumber, startRange, endRange, rtype, new BoundingBox(startPoint, bx.Top, endPoint, bx.Bottom), range, masterRectTop);
					startPoint = endPoint;
				}
			} else {
				yield return new DataPosition(pageNumber, start, end, rtype, bx, range, masterRectTop);
			}
		}

		public DataPosition(int pageNumber, int start, int end, EnRangeTypes rtype, BoundingBox bx, Range range, float masterRectTop) {
			text = range.Text;
			MasterRectTop = masterRectTop;
			_id = Counter;
			PageNumber = pageNumber;
			RangeEnd = end;
			RangeStart = start;
			RangeType = rtype;
			LineBoundingBox = bx;
		}
		/// <summary>
		/// The copy receives a new ID, and its boxes are copied through the BoundingBox copy
		/// constructor.
		/// </summary>
		public DataPosition(DataPosition src) {
			text = src.text;
			MasterRectTop = src.MasterRectTop;
			_id = Counter;
			LineBoundingBox = new BoundingBox(src.LineBoundingBox);
			RectBoundingBox = new BoundingBox(src.RectBoundingBox);
			PageNumber = src.PageNumber;
			RangeEnd = src.RangeEnd;
			RangeStart = src.RangeStart;
			RangeType = src.RangeType;
		}

		public int CompareTo(DataPosition other) {
			// RangeEnd is treated as exclusive here.
			if (RangeEnd - 1 < other.RangeEnd - 1 && RangeStart < other.RangeStart) {
				return -1;
			} else if (RangeEnd - 1 > other.RangeEnd - 1 && RangeStart > other.RangeStart) {
				return 1;
			} else if (RangeEnd - 1 == other.RangeEnd - 1 && RangeStart == other.RangeStart) {
				return 0;
			}
			// Overlapping ranges order by start, then by end, so the order stays consistent.
			return RangeStart != other.RangeStart ? RangeStart.CompareTo(other.RangeStart) : RangeEnd.CompareTo(other.RangeEnd);
		}

		/// <summary>
		/// Returns 0 for offsets from RangeStart to RangeEnd - 1; for range 10–15, offsets 10 to 14
		/// give 0, 15 gives -1 and 9 gives 1.
		/// </summary>
		public int CompareTo(int value) {
			if (value < RangeStart)
				return 1;
			else if (value > RangeEnd - 1)
				return -1;
			else
				return 0;
		}

		public override string ToString() {
			return $"DataPosition ID:{ID}, Page:{PageNumber},  Range:{RangeStart}-{RangeEnd}, Text:{text}";
		}
	}
}
