using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.PowerPoint;
using GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables;
using PowerPointStandIn;
using Xunit;

namespace PAW.Tests
{
    /// <summary>
    /// The PowerPoint form, table and colour checkpoints. The form and table editors (Forms,
    /// FormRequiredElements, Tables) and StyleMapping are WPF panels that Mono cannot make: what they write is
    /// written here through the same objects their handlers use (FormField, PPTable), and the tagger reads it.
    /// </summary>
    [Collection("Settings.xml")]
    public class PowerPointFormAndTableVerifierTests
    {
        /// <summary>
        /// Each string becomes one slide of a deck written into the converter tests' folder, and
        /// the path of that deck is returned.
        /// </summary>
        static string Deck(string name, params string[] slides)
            => Pptx.Make(System.IO.Path.Combine(PowerPointConverterTests.Dir, name), slides.Select(s => (false, s)).ToArray());

        /// <summary>
        /// Only slide 1 is searched. The name must match the shape name the deck builder gives the
        /// control, e.g. "Object 4" for id 4 in these tests.
        /// </summary>
        static PPUtility.FormField Field(PowerPointApp app, string name)
        {
            var slide = app.ActivePresentation.Slides[1];
            return new PPUtility.FormField(slide, slide.Shapes[name], null);
        }

        /// <summary>The action the form checkpoints (WPF panels) store for a button: Submit with its type and address.</summary>
        [Fact]
        public void Forms_ButtonSubmitActionReachesTheTagFile()
        {
            XmlDocument tag = null;
            Installation.Run(() =>
            {
                var converter = PowerPointConverterTests.Attach(Deck("forms.pptx", Pptx.Title(2, "Order") + Pptx.Ole(3, "Forms.TextBox.1") + Pptx.Ole(4, "Forms.CommandButton.1")), out var app);
                var send = Field(app, "Object 4");
                send.HelpText = "Send the order";
                send.ActionType = "Submit";
                send.SubmitType = "HTML";
                // The spaces around the address are deliberate: the tag file must hold it trimmed,
                // as the assertion below expects.
                send.SubmitURL = " http://127.0.0.1/order ";
                tag = PowerPointConverterTests.Tag(converter);
            }, f => f is ProgressDialog);
            var button = (XmlElement)tag.SelectSingleNode("/PAW/Data/Form[@FieldName='Object 4']");
            // The three attributes are joined in a fixed order, so one failed assertion shows
            // which of them differs.
            Assert.Equal("Submit|HTML|http://127.0.0.1/order", string.Join("|", new[] { "ActionType", "SubmitType", "SubmitURL" }.Select(button.GetAttribute)));
            // Object 3 got no action, so its ActionType must stay empty. This shows the button's
            // settings do not spill onto other fields.
            Assert.Equal("", ((XmlElement)tag.SelectSingleNode("/PAW/Data/Form[@FieldName='Object 3']")).GetAttribute("ActionType"));
        }

        [Fact]
        public void Tables_ComplexTableHeadersAndColumnReadingReachTheTagFile()
        {
            XmlDocument tag = null;
            Installation.Run(() =>
            {
                var cells = new[,] { { "Region", "Sales" }, { "North", "120" } };
                var converter = PowerPointConverterTests.Attach(Deck("tables.pptx", Pptx.Title(2, "Costs") + Pptx.Table(3, cells), Pptx.Title(2, "Plan") + Pptx.Table(3, new[,] { { "Q1", "Q2", "Q3" }, { "Plan", "Build", "Ship" } })), out var app);
                // Both slides name their table "Table 3", because each is built with id 3, so the
                // slide number alone picks the table.
                PPUtility.PPTable Table(int slide) => new PPUtility.PPTable(app.ActivePresentation.Slides[slide], app.ActivePresentation.Slides[slide].Shapes["Table 3"]);
                // An "other" table: its cells are set in the complex-table dialog (first row as column headers).
                var complex = Table(1);
                complex.TableType = (int)TableType.OtherTable;
                using (var dlg = new frmComplexTable { Table = complex })
                    Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                // Drops the messages recorded while the dialog ran, so only later ones are
                // collected.
                Installation.Dialogs.Clear();
                // A presentation table the checkpoint marks to be read column by column.
                var layout = Table(2);
                layout.TableType = (int)TableType.Presentation;
                // "V" is the column-by-column reading. The assertion below expects the 2×3 grid to
                // come out as 3 rows of 2 P cells.
                Microsoft.Office.Core.CustomXMLExt.SetAttribute(layout.xTable, System.Xml.enMetaTags.ppmattexttag, "V");
                tag = PowerPointConverterTests.Tag(converter);
            }, f =>
            {
                // Forms other than the complex-table dialog are only accepted if they are the
                // progress dialog.
                if (!(f is frmComplexTable dlg)) return f is ProgressDialog;
                var grid = Installation.Find<DataGridViewEx>(dlg, "grdCellProperties");
                grid.ClearSelection();
                // The grid indexer is [column, row], so this selects both cells of the first row.
                grid[0, 0].Selected = grid[1, 0].Selected = true;
                ((ToolStripMenuItem)typeof(frmComplexTable).GetField("columnScopeToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg)).PerformClick();
                Installation.Find<Button>(dlg, "btnOK").PerformClick();
                return true;
            });
            var tables = tag.SelectNodes("//Structure//Table").Cast<XmlNode>().ToList();
            // The tables appear in slide order: index 0 is the "other" table, index 1 the
            // presentation table.
            Assert.Equal(2, tables.Count);
            Assert.Equal(new[] { "P,P", "P,P", "P,P" }, tables[1].SelectNodes("TR").Cast<XmlNode>().Select(r => string.Join(",", r.ChildNodes.Cast<XmlNode>().Select(c => c.Name))));
            Assert.Equal(new[] { "TH,TH", "TD,TD" }, tables[0].SelectNodes("TR").Cast<XmlNode>().Select(r => string.Join(",", r.ChildNodes.Cast<XmlNode>().Select(c => c.Name))));
            Assert.Equal("Column", ((XmlElement)tables[0].SelectSingleNode("TR/TH")).GetAttribute("Scope"));
        }

        [Fact]
        public void ComplexTable_DataCellsWithoutHeader_AreRefusedAndNothingIsSaved()
        {
            DialogResult result = DialogResult.None;
            // This starts as true, so the final assertion fails if the body never reaches the
            // header check.
            bool anyHeader = true;
            Installation.Run(() =>
            {
                PowerPointConverterTests.Attach(Deck("complex.pptx", Pptx.Title(2, "Costs") + Pptx.Table(3, new[,] { { "Region", "Sales" }, { "North", "120" } })), out var app);
                var table = new PPUtility.PPTable(app.ActivePresentation.Slides[1], app.ActivePresentation.Slides[1].Shapes["Table 3"]);
                table.TableType = (int)TableType.OtherTable;
                using (var dlg = new frmComplexTable { Table = table })
                    result = dlg.ShowDialog();
                // Row and column numbers start at 1 here; all four cells of the 2×2 table are
                // checked.
                anyHeader = Enumerable.Range(1, 2).Any(r => Enumerable.Range(1, 2).Any(c => table[r, c].Header));
            }, f =>
            {
                if (!(f is frmComplexTable dlg)) return false;
                // OK with no header cell set: refused with a message; the dialog is then cancelled.
                Installation.Find<Button>(dlg, "btnOK").PerformClick();
                Installation.Find<Button>(dlg, "btnCancel").PerformClick();
                return true;
            });
            // The message is looked up in the resources, so a change of wording does not break the
            // test.
            Assert.Contains(Installation.Dialogs, d => d.Contains(ResourceManager.GetString("ERR_DATACELL_WITH_NO_HEADER")));
            Assert.Equal(DialogResult.Cancel, result);
            Assert.False(anyHeader);
        }

        [Fact]
        public void ColorContrast_ListsTableCellsWhoseColoursFailTheRatio()
        {
            List<string> listed = null;
            Installation.Run(() =>
            {
                // The run carries its own sRGB colour. Red on white works out as (1 + 0.05) /
                // (0.2126 + 0.05) ≈ 4.0, below the 4.5:1 that WCAG 2.0 asks for normal text.
                string Run(string text, string rgb) => $"<a:r><a:rPr lang=\"en-US\"><a:solidFill><a:srgbClr val=\"{rgb}\"/></a:solidFill></a:rPr><a:t>{text}</a:t></a:r>";
                // A table in the content placeholder: red text on white and white text on a red cell (ratio 4.0) fail,
                // black on white passes.
                string table = Pptx.Table(3, new[,] { { "Region", "Sales" }, { "Alert", "Late" } })
                    .Replace("<a:r><a:t>Late</a:t></a:r>", Run("Late", "FF0000"))
                    .Replace("<a:r><a:t>Alert</a:t></a:r></a:p></a:txBody></a:tc>", Run("Alert", "FFFFFF") + "</a:p></a:txBody><a:tcPr><a:solidFill><a:srgbClr val=\"FF0000\"/></a:solidFill></a:tcPr></a:tc>")
                    .Replace("<p:nvPr/></p:nvGraphicFramePr>", "<p:nvPr><p:ph idx=\"1\"/></p:nvPr></p:nvGraphicFramePr>");
                // The Replace calls match Pptx.Table's markup exactly. If that markup changes,
                // they match nothing and no cell fails.
                string deck = Deck("cells.pptx", Pptx.Title(2, "Contrast") + table);
                // The theme has to be in the file before Panel attaches the converter to the deck.
                PowerPointVerifierTests.Theme(deck);
                var nodes = PowerPointVerifierTests.Panel(deck, "WCAG 2.0", out var panel, out _);
                using (panel)
                {
                    var contrast = PowerPointVerifierTests.Checkpoint<GarsaNex.PAW.Converters.PowerPoint.Verifiers.ColorContrast.frmColorContrast>(nodes);
                    contrast.LoadData();
                    listed = Installation.Find<ListBox>(contrast, "lstStyles").Items.Cast<PPUtility.ShapeInfo>()
                        .Select(i => i.PDFTag + ":" + i.shape.TextFrame.TextRange.Text).ToList();
                }
            });
            // The two failing cells are listed in row order; the black-on-white header cells are
            // not listed.
            Assert.Equal(new[] { "[Table Cell]:Alert", "[Table Cell]:Late" }, listed);
        }
    }
}
