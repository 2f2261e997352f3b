using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Face name to font file. Indexes the installed TrueType/OpenType files once (the Windows
	/// Fonts folder, or on Linux the system font folders) by family and full name; a face that is
	/// not installed is taken from a like family (serif, monospace or sans).
	/// </summary>
	public static class FontUtil
	{
		private class FontFace
		{
			public string File;
			public string Full;
			public bool Bold { get { return Full.Contains("bold"); } }
			public bool Italic { get { return Full.Contains("italic") || Full.Contains("oblique"); } }
		}

		private static Dictionary<string, List<FontFace>> s_families;
		private static readonly object s_lock = new object();

		private static readonly string[] s_serif = { "times", "georgia", "cambria", "garamond", "book antiqua", "palatino", "serif" };
		private static readonly string[] s_mono = { "courier", "consolas", "lucida console", "mono" };

		private static Dictionary<string, List<FontFace>> Families
		{
			get
			{
				lock (s_lock)
				{
					if (s_families == null)
						s_families = LoadFonts();
					return s_families;
				}
			}
		}

		private static IEnumerable<string> FontFolders()
		{
			string win = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
			if (!string.IsNullOrEmpty(win))
				yield return win;
			yield return "/usr/share/fonts";
			yield return "/usr/local/share/fonts";
			yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts");
		}

		private static Dictionary<string, List<FontFace>> LoadFonts()
		{
			var families = new Dictionary<string, List<FontFace>>(StringComparer.OrdinalIgnoreCase);
			foreach (string dir in FontFolders().Where(Directory.Exists).Distinct())
			{
				foreach (string file in Directory.EnumerateFiles(dir, "*.*", SearchOption.AllDirectories)
					.Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)))
				{
					try
					{
						object[] names = BaseFont.GetAllFontNames(file, BaseFont.CP1252, null);
						string full = ((string[][])names[2]).Select(n => n[3]).FirstOrDefault() ?? "";
						foreach (string family in ((string[][])names[1]).Select(n => n[3]).Distinct(StringComparer.OrdinalIgnoreCase))
						{
							List<FontFace> faces;
							if (!families.TryGetValue(family, out faces))
								families[family] = faces = new List<FontFace>();
							faces.Add(new FontFace { File = file, Full = full.ToLowerInvariant() });
						}
					}
					catch (Exception)
					{
						// Not a font iText can read: left out of the index.
					}
				}
			}
			return families;
		}

		/// <summary>
		/// The file of the face in the requested style; regularOnly is set when the family has no
		/// such style and the regular file is returned (the style is then simulated). Null when
		/// the family is not installed.
		/// </summary>
		public static string FindFontFileName(string face, bool bold, bool italic, string codePage, ref bool regularOnly)
		{
			List<FontFace> faces;
			if (string.IsNullOrEmpty(face) || !Families.TryGetValue(face.Trim(), out faces))
				return null;
			FontFace hit = faces.FirstOrDefault(f => f.Bold == bold && f.Italic == italic && !f.Full.Contains("condensed"))
				?? faces.FirstOrDefault(f => f.Bold == bold && f.Italic == italic);
			regularOnly = false;
			if (hit == null)
			{
				hit = faces.FirstOrDefault(f => !f.Bold && !f.Italic && !f.Full.Contains("condensed")) ?? faces[0];
				regularOnly = bold || italic;
			}
			return hit.File;
		}

		/// <summary>
		/// The face's file, or when it is not installed the file of a like installed family:
		/// monospace for Courier-like faces, serif for Times-like ones, sans otherwise.
		/// </summary>
		public static string GetFontFileName2(string face, bool bold, bool italic)
		{
			bool regularOnly = false;
			string file = FindFontFileName(face, bold, italic, null, ref regularOnly);
			if (file != null)
				return file;
			string lower = (face ?? "").ToLowerInvariant();
			string[] kind = s_mono.Any(lower.Contains) ? new[] { "Courier New", "Liberation Mono", "DejaVu Sans Mono" }
				: s_serif.Any(lower.Contains) ? new[] { "Times New Roman", "Liberation Serif", "DejaVu Serif" }
				: new[] { "Arial", "Liberation Sans", "DejaVu Sans" };
			foreach (string family in kind)
			{
				file = FindFontFileName(family, bold, italic, null, ref regularOnly);
				if (file != null)
					return file;
			}
			return Families.Values.SelectMany(f => f).Select(f => f.File).FirstOrDefault();
		}
	}
}
