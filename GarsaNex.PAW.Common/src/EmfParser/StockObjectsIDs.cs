namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Stock object identifiers; the high bit marks a stock object rather than an index into the
	/// metafile object table.
	/// </summary>
	public class StockObjectsIDs
	{
		// White brush.
		public const uint WHITE_BRUSH = 0x80000000;

		// Light gray brush.
		public const uint LTGRAY_BRUSH = 0x80000001;

		// Gray brush.
		public const uint GRAY_BRUSH = 0x80000002;

		// Dark gray brush.
		public const uint DKGRAY_BRUSH = 0x80000003;

		// Black brush.
		public const uint BLACK_BRUSH = 0x80000004;

		// Null brush.
		public const uint NULL_BRUSH = 0x80000005;

		// White pen.
		public const uint WHITE_PEN = 0x80000006;

		// Black pen.
		public const uint BLACK_PEN = 0x80000007;

		// Null pen, so graphing functions do not draw outlining.
		public const uint NULL_PEN = 0x80000008;

		// OEM fixed-pitch font.
		public const uint OEM_FIXED_FONT = 0x8000000A;

		// ANSI fixed-pitch font.
		public const uint ANSI_FIXED_FONT = 0x8000000B;

		// ANSI variable-pitch font.
		public const uint ANSI_VAR_FONT = 0x8000000C;

		// System font.
		public const uint SYSTEM_FONT = 0x8000000D;

		// Device-dependent font.
		public const uint DEVICE_DEFAULT_FONT = 0x8000000E;

		// Default palette.
		public const uint DEFAULT_PALETTE = 0x8000000F;

		// System fixed-pitch font.
		public const uint SYSTEM_FIXED_FONT = 0x80000010;

		// Default GUI font.
		public const uint DEFAULT_GUI_FONT = 0x80000011;

		// Device context brush.
		public const uint DC_BRUSH = 0x80000012;

		// Device context pen.
		public const uint DC_PEN = 0x80000013;
	};
}
