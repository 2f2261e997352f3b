using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;

namespace PAW_Addin
{
    /// <summary>Asks which standard to check against: one choice per CATEGORY of Verifiers.xml.</summary>
    internal class StandardForm : Form
    {
        private readonly FlowLayoutPanel choices = new FlowLayoutPanel();

        /// <summary>The chosen category (kept in Globals.SelectedRadioButton by the caller), or null if cancelled.</summary>
        internal static string Choose(string current)
        {
            XmlDocument verifiers = new XmlDocument();
            verifiers.Load(Path.Combine(RegistryUtility.GetValue("VerifiersLocation"), "Verifiers.xml"));
            List<string> categories = verifiers.SelectNodes("descendant::Verifier/CATEGORY").Cast<XmlNode>()
                                               .Select(n => n.InnerText).Distinct().ToList();
            using (StandardForm form = new StandardForm(categories, categories.Contains(current) ? current : "Section 508"))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                return form.choices.Controls.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Text;
            }
        }

        private StandardForm(List<string> categories, string selected)
        {
            Text = ResourceManager.GetString("SELECT_STANDARD");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            choices.FlowDirection = FlowDirection.TopDown;
            choices.WrapContents = false;
            choices.AutoSize = true;
            choices.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            choices.Padding = new Padding(10);
            foreach (string category in categories)
                choices.Controls.Add(new RadioButton { Text = category, AutoSize = true, Checked = category == selected });
            if (!choices.Controls.OfType<RadioButton>().Any(r => r.Checked) && choices.Controls.Count > 0)
                ((RadioButton)choices.Controls[0]).Checked = true;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            choices.Controls.Add(buttons);
            Controls.Add(choices);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
