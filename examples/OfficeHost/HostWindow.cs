using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OfficeStandIn;

namespace OfficeHost
{
    /// <summary>The host's window: a button per ribbon button of the add-in (label, tip, visibility from its callbacks); task panes dock in it.</summary>
    internal class HostWindow : Form
    {
        private readonly FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly ToolTip tips = new ToolTip();

        public HostWindow(string document)
        {
            Text = document;
            Size = new Size(1000, 700);
            Controls.Add(bar);
        }

        public void ShowRibbon(Ribbon ribbon)
        {
            foreach (string id in ribbon.ButtonIds)
            {
                Button button = new Button { Name = id, AutoSize = true };
                button.Click += (s, e) => ribbon.Click(id);
                bar.Controls.Add(button);
            }
            ribbon.Invalidated += () => ShowState(ribbon);
            ShowState(ribbon);
        }

        private void ShowState(Ribbon ribbon)
        {
            foreach (Button button in bar.Controls.OfType<Button>())
            {
                button.Text = ribbon.Label(button.Name);
                tips.SetToolTip(button, ribbon.Tip(button.Name));
                button.Visible = ribbon.Visible(button.Name);
            }
        }
    }
}
