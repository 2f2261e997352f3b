/*
 * Reads a Word document through the Open XML SDK to report the font and background colours of
 * table cells. The parameterless constructor opens the file named by the static FullFilePath. When
 * that path is a non-file URI, OpenXmlLocalCopy first builds a local zip package. The other
 * constructor wraps a document that is already open. LoadTables must run before the index-based
 * colour lookup, which falls back to black text on white whenever a table, row, cell or colour
 * value is missing; Dispose closes the document and deletes any temporary copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.CommonFunctions;
using Color = DocumentFormat.OpenXml.Wordprocessing.Color;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TableRow = DocumentFormat.OpenXml.Wordprocessing.TableRow;
using Wd = Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    public class OpenXMLProcessor : IOpenXMLProcessor, IDisposable
    {
        /// <summary>
        /// Must be set before the parameterless constructor runs; being static, every instance
        /// built that way reads the same value.
        /// </summary>
        public static string FullFilePath;

        private readonly DocumentFormat.OpenXml.Wordprocessing.Body
            _documentBody;

        private readonly DocumentFormat.OpenXml.Wordprocessing.Document _document;
        /// <summary>
        /// Stays null until LoadTables runs, and the index-based GetCellShapeColor reads it without
        /// a null check, so LoadTables must be called first.
        /// </summary>
        private IEnumerable<Table> _tables;

        private readonly WordprocessingDocument _wordDoc;

        /// <summary>
        /// Set only when a local copy is made for a non-file URI, so Dispose deletes nothing for
        /// local paths or for the WordprocessingDocument constructor.
        /// </summary>
        private string _tempFilePath;

        private readonly MainDocumentPart _mainPart;
        private readonly StyleDefinitionsPart _stylePart;


        /// <summary> Create an OpenXML-readable local copy of the open Word document. </summary>
        /// <returns>Path of the temporary OOXML file, or null on failure.</returns>
        private string GetDocumentPathFromURL()
        {
            // The copy is taken from the live Word document in WordConverter.WDoc, not from
            // FullFilePath; null means both copy strategies failed.
            _tempFilePath = OpenXmlLocalCopy.CreateLocalCopy(WordConverter.WDoc);
            return _tempFilePath;
        }


        public OpenXMLProcessor()
        {
            // An https address is absolute with IsFile false and goes through the copy, while
            // "C:\docs\a.docx" parses as a file URI and a relative path fails TryCreate, so both
            // of those are opened in place.
            var fullPath = FullFilePath;

            // Files that are not local file paths (e.g. web locations) must be copied locally first.
            if (Uri.TryCreate(fullPath, UriKind.Absolute, out Uri fullUri) && !fullUri.IsFile)
            {
                fullPath = GetDocumentPathFromURL();
                if (string.IsNullOrEmpty(fullPath))
                {
                    throw new IOException("OpenXML: could not create a local copy of '" + FullFilePath + "'.");
                }
            }


            // FileShare.ReadWrite lets the file be read while another process, such as Word, still
            // has it open for writing.
            using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Opened with isEditable false, so nothing is written back to the package.
                _wordDoc = WordprocessingDocument.Open(stream, false);
                _document = _wordDoc.MainDocumentPart.Document;
                _documentBody = _document.Body;

                _mainPart = _wordDoc.MainDocumentPart;
                _stylePart = _mainPart.StyleDefinitionsPart;
            }
        }

        /// <summary>
        /// The caller's document is taken over: Dispose disposes it, so it is not usable
        /// afterwards.
        /// </summary>
        public OpenXMLProcessor(WordprocessingDocument wordDoc)
        {
            _wordDoc = wordDoc;
            _document = _wordDoc.MainDocumentPart.Document;
            _documentBody = _document.Body;

            _mainPart = _wordDoc.MainDocumentPart;
            _stylePart = _mainPart.StyleDefinitionsPart;
        }

        public MainDocumentPart GetMainDocumnentPart()
        {
            return _mainPart;
        }

        private static System.Drawing.Color GetFontDefaultColor()
        {
            return System.Drawing.Color.Black;
        }

        private static System.Drawing.Color GetDefaultBackColor()
        {
            return System.Drawing.Color.White;
        }


        /// <summary>
        /// Return table by 0-based index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Table OpenXMLTableByIndex(int index)
        {
            // Null when LoadTables has not run or the index is past the last table, e.g. index 3
            // when there are three tables.
            return _tables?.ElementAtOrDefault(index);
        }


        public IEnumerable<Table> LoadTables()
        {
            // Descendants also yields tables nested inside cells, in document order, so a nested
            // table is numbered right after the table containing it; the query is lazy and is
            // re-walked on every use.
            _tables = _documentBody?.Descendants<Table>();
            return _tables;
        }
        /// <summary>
        ///     returns first cell shape color
        /// </summary>
        /// <param name="tableIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellIndex"></param>
        /// <returns>CommonFunctions.ShapeColorScheme</returns>
        public ShapeColorScheme GetCellShapeColor(int tableIndex, int rowIndex, int cellIndex)
        {
            // Each ElementAtOrDefault re-enumerates the lazy query from the start of the body.
            var table = _tables.ElementAtOrDefault(tableIndex);
            if (table != null)
            {
                // Only direct rows and cells are counted, so rows of nested tables are not included.
                var tableRow = table.Elements<TableRow>()?.ElementAtOrDefault(rowIndex);
                if (tableRow != null)
                {
                    // An index past the row's last cell gives null, which the overload below turns
                    // into the default colours.
                    var cell = tableRow.Elements<TableCell>()?.ElementAtOrDefault(cellIndex);
                    return GetCellShapeColor(cell);
                }
            }

            return GetDefaultShapeColor();
        }
        public ShapeColorScheme GetCellShapeColor(TableCell tableCell)
        {
            if (tableCell != null)
            {
                // Only the first RunProperties in the cell is inspected; if it has no Color, the
                // result is null and the font falls back to black even if later runs carry a
                // colour.
                var fontColorHex = tableCell.Descendants<RunProperties>().FirstOrDefault()?.Descendants<Color>()
                    .FirstOrDefault()?.Val;
                // The first Shading anywhere in the cell is used, whether cell or paragraph
                // shading; a Fill of "auto" fails to parse and becomes white.
                var backColorHex = tableCell.Descendants<Shading>().FirstOrDefault()?.Fill;

                var fontGDIColor = GetColorFromHex(fontColorHex, false);
                var backGDIColor = GetColorFromHex(backColorHex, true);

                return new ShapeColorScheme { BackColor = backGDIColor, FontColor = fontGDIColor,};
            }

            return GetDefaultShapeColor();
        }

        private ShapeColorScheme GetDefaultShapeColor()
        {
            return new ShapeColorScheme { BackColor = GetDefaultBackColor(), FontColor = GetFontDefaultColor(),};
        }

        /// <summary>
        /// Any failure falls back to black text or a white background: null, "auto", or text that
        /// is not hex. A six-digit value such as "FF0000" parses to 0x00FF0000 and is given full
        /// opacity.
        /// </summary>
        private System.Drawing.Color GetColorFromHex(string hexColor, bool isBackColor = false)
        {
            try
            {
                hexColor = hexColor.TrimStart('#');
                var argb = int.Parse(hexColor, NumberStyles.HexNumber);
                // For an eight-digit value such as "80FF0000" the parsed alpha byte is replaced by
                // 255, so source transparency is dropped.
                return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(argb));
            }
            catch
            {
                return isBackColor ? GetDefaultBackColor() : GetFontDefaultColor();
            }
        }


        public void Dispose()
        {
            // The document is closed before its copy is removed; delete failures are swallowed in
            // DeleteTempFilePath so Dispose does not throw for them.
            _wordDoc.Dispose();
            DeleteTempFilePath(_tempFilePath);
        }

        private static void DeleteTempFilePath(string tempFilePath)
        {
            if (!string.IsNullOrWhiteSpace(tempFilePath) && File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch
                {
                    //do nothing
                }
            }
        }
    }


/// <summary>
/// Creates OpenXML-compatible local temp copies of open Word documents.
///   1) the document is saved through its IPersistFile interface;
///   2) if that yields no valid package, the flat-OPC export (WordOpenXML) is written as a package.
/// </summary>
internal static class OpenXmlLocalCopy
{
    /// <summary>
    /// Namespace of the flat-OPC package, part, xmlData and binaryData elements read in
    /// WriteFlatOpcAsPackage.
    /// </summary>
    private const string PkgNs = "http://schemas.microsoft.com/office/2006/xmlPackage";
    private const string RelNs = "http://schemas.openxmlformats.org/package/2006/relationships";

    /// <summary>
    /// Returns a zip package path in a temp subfolder, or null when wDoc is null or both strategies
    /// fail; the caller owns the file and deletes it.
    /// </summary>
    public static string CreateLocalCopy(Wd.Document wDoc)
    {
        if (wDoc == null) return null;
        // These defaults remain if reading FullName or Name throws, so a failing COM call still
        // yields a usable file name.
        var source = "";
        var baseName = "document";
        var ext = ".docx";
        try
        {
            source = wDoc.FullName;
            var n = wDoc.Name;
            if (!string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(n))) baseName = Path.GetFileNameWithoutExtension(n);
            if (!string.IsNullOrWhiteSpace(Path.GetExtension(n))) ext = Path.GetExtension(n);
        }
        catch { }
        // Characters not allowed in file names become underscores, e.g. "a:b" becomes "a_b".
        foreach (var c in Path.GetInvalidFileNameChars()) baseName = baseName.Replace(c, '_');
        var folder = Path.Combine(Path.GetTempPath(), "CLOfficeOpenXML");
        Directory.CreateDirectory(folder);
        // A GUID in "N" format, 32 hex digits without dashes, keeps copies of the same document
        // from colliding.
        var tempFile = Path.Combine(folder, baseName + "_" + Guid.NewGuid().ToString("N") + ext);
        try
        {
            ((System.Runtime.InteropServices.ComTypes.IPersistFile)wDoc).Save(tempFile, false);
            // A save that succeeds but writes something other than a zip package is logged and
            // treated as a failure.
            if (IsZipPackage(tempFile)) return tempFile;
            ErrorLogger.LogError("OpenXML local copy: IPersistFile.Save produced no valid package for '" + source + "'.");
        }
        catch (Exception ex)
        {
            ErrorLogger.LogError("OpenXML local copy: IPersistFile.Save failed for '" + source + "': " + ex.Message);
        }
        // Any partial or non-zip file is removed before the fallback writes to the same path.
        TryDelete(tempFile);
        try
        {
            // WordOpenXML is the whole document as one flat-OPC XML string, rebuilt here into a
            // real package.
            WriteFlatOpcAsPackage(wDoc.WordOpenXML, tempFile);
            if (IsZipPackage(tempFile)) return tempFile;
        }
        catch (Exception ex)
        {
            ErrorLogger.LogError("OpenXML local copy: WordOpenXML fallback failed for '" + source + "': " + ex.Message);
        }
        TryDelete(tempFile);
        // Null makes the constructor throw an IOException.
        return null;
    }

    public static void TryDelete(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return;
        try { if (File.Exists(path)) File.Delete(path); } catch { }
    }

    private static bool IsZipPackage(string path)
    {
        try
        {
            if (!File.Exists(path)) return false;
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                // The first two bytes must be "PK" and files of four bytes or fewer are rejected;
                // FileShare.Delete lets the check run even if another handle deletes the file.
                return fs.Length > 4 && fs.ReadByte() == 0x50 && fs.ReadByte() == 0x4B; // "PK" zip signature
            }
        }
        catch { return false; }
    }


    private static void WriteFlatOpcAsPackage(string flatOpc, string target)
    {
        var pkg = (XNamespace)PkgNs;
        var rel = (XNamespace)RelNs;
        var doc = XDocument.Parse(flatOpc);
        var root = doc.Root;
        // Materialised because the parts are walked twice.
        var parts = root.Elements(pkg + "part").ToList();

        // FileMode.Create overwrites whatever is already at the target path.
        using (var package = Package.Open(target, FileMode.Create, FileAccess.ReadWrite))
        {
            // Content parts first …
            foreach (var part in parts)
            {
                var name = (string)part.Attribute(pkg + "name");
                var contentType = (string)part.Attribute(pkg + "contentType");
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(contentType)) continue;
                // Relationship parts are skipped because System.IO.Packaging writes .rels parts
                // itself from the CreateRelationship calls in the second pass.
                if (contentType.EndsWith("relationships+xml", StringComparison.OrdinalIgnoreCase)) continue;
                var pkgPart = package.CreatePart(new Uri(name, UriKind.Relative), contentType, CompressionOption.Normal);
                using (var s = pkgPart.GetStream(FileMode.Create, FileAccess.Write))
                {
                    var xmlData = part.Element(pkg + "xmlData");
                    var binData = part.Element(pkg + "binaryData");
                    if (xmlData != null)
                    {
                        // flat-OPC xmlData holds exactly one child = the part root element.
                        var el = xmlData.Elements().FirstOrDefault();
                        // new XElement(el) copies the part root so it is saved as its own document
                        // with a UTF-8 standalone declaration.
                        if (el != null) new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), new XElement(el)).Save(s);
                    }
                    else if (binData != null)
                    {
                        // Binary parts, such as images, are carried as base64 text in flat OPC.
                        var bytes = Convert.FromBase64String(binData.Value);
                        s.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            // … then relationships, attached to the package or to their owning part.
            foreach (var part in parts)
            {
                // This pass runs after every content part exists, because a part-level
                // relationship needs its owner part already in the package.
                var name = (string)part.Attribute(pkg + "name");
                var contentType = (string)part.Attribute(pkg + "contentType");
                if (string.IsNullOrEmpty(name) || contentType == null) continue;
                if (!contentType.EndsWith("relationships+xml", StringComparison.OrdinalIgnoreCase)) continue;
                var relsRoot = part.Element(pkg + "xmlData")?.Element(rel + "Relationships");
                if (relsRoot == null) continue;
                PackagePart owner = null;
                // "/_rels/.rels" holds package-level relationships, so owner stays null and they
                // attach to the package itself.
                if (!string.Equals(name, "/_rels/.rels", StringComparison.OrdinalIgnoreCase))
                {
                    var idx = name.LastIndexOf("/_rels/", StringComparison.OrdinalIgnoreCase);
                    if (idx < 0 || !name.EndsWith(".rels", StringComparison.OrdinalIgnoreCase)) continue;
                    var fileName = name.Substring(idx + "/_rels/".Length);
                    fileName = fileName.Substring(0, fileName.Length - ".rels".Length);
                    // Example: "/word/_rels/document.xml.rels" gives idx 5, fileName
                    // "document.xml" and owner "/word/document.xml".
                    var ownerUri = new Uri(name.Substring(0, idx) + "/" + fileName, UriKind.Relative);
                    // Relationships whose owner part was not written, for instance because it
                    // lacked a content type, are dropped.
                    if (!package.PartExists(ownerUri)) continue;
                    owner = package.GetPart(ownerUri);
                }
                foreach (var r in relsRoot.Elements(rel + "Relationship"))
                {
                    try
                    {
                        var id = (string)r.Attribute("Id");
                        var type = (string)r.Attribute("Type");
                        var relTarget = (string)r.Attribute("Target");
                        var mode = string.Equals((string)r.Attribute("TargetMode"), "External", StringComparison.OrdinalIgnoreCase)
                            ? TargetMode.External
                            : TargetMode.Internal;
                        // External targets may be absolute URIs while internal ones must be
                        // relative; a target that fails to parse throws into the catch below,
                        // losing only that relationship.
                        var uri = new Uri(relTarget, mode == TargetMode.External ? UriKind.RelativeOrAbsolute : UriKind.Relative);
                        if (owner == null) package.CreateRelationship(uri, mode, type, id);
                        else owner.CreateRelationship(uri, mode, type, id);
                    }
                    catch { /* malformed relationship; ignore */ }
                }
            }
        }
    }
}
}
