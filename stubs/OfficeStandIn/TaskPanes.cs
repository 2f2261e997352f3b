// Office stand-in (host program's part, plain): the custom task-pane factory Office hands an add-in, creating each
// pane's content control by ProgId (or type name) and docking the pane in a WinForms control of the host window.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace OfficeStandIn
{
    public class TaskPaneFactory : ICTPFactory
    {
        private readonly Control host;

        public TaskPaneFactory(Control host) { this.host = host; }

        public CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow)
        {
            return new TaskPane(host, (Control)Activator.CreateInstance(Find(CTPAxID)), CTPTitle, CTPParentWindow);
        }

        /// <summary>The class registered under the ProgId (here: a loaded type carrying it, or so named).</summary>
        private static Type Find(string progId)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                try
                {
                    Type type = assembly.GetExportedTypes().FirstOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == progId || t.FullName == progId);
                    if (type != null)
                        return type;
                }
                catch (Exception)
                {
                    // An assembly whose types cannot all load (missing references) holds no pane control.
                }
            }
            throw new COMException("Class not registered: " + progId);
        }
    }

    public class TaskPane : CustomTaskPane
    {
        private readonly Control host;
        private readonly Panel frame = new Panel { Visible = false, Dock = DockStyle.Right, Width = 300 };
        private bool visible;

        public TaskPane(Control host, Control content, string title, object window)
        {
            this.host = host;
            Title = title;
            Window = window;
            ContentControl = content;
            content.Dock = DockStyle.Fill;
            Button close = new Button { Text = "× " + title, Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat };
            close.Click += (s, e) => Visible = false;
            frame.Controls.Add(content);
            frame.Controls.Add(close);
            host.Controls.Add(frame);
        }

        public string Title { get; }
        public object Window { get; }
        public object ContentControl { get; }
        public event _CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                visible = frame.Visible = value;
                VisibleStateChange?.Invoke(this);
            }
        }

        /// <summary>
        /// Office refuses a Width change while the pane is docked top or bottom, and a Height
        /// change while it is docked left or right; here both just resize the frame.
        /// </summary>
        public int Width { get => frame.Width; set => frame.Width = value; }
        public int Height { get => frame.Height; set => frame.Height = value; }

        public MsoCTPDockPosition DockPosition
        {
            get => (MsoCTPDockPosition)Array.IndexOf(Docks, frame.Dock);
            set => frame.Dock = Docks[(int)value];
        }

        /// <summary>
        /// Indexed by MsoCTPDockPosition; Floating maps to DockStyle.None, so the pane stays inside
        /// the host control rather than floating in its own window as in Office.
        /// </summary>
        private static readonly DockStyle[] Docks = { DockStyle.Left, DockStyle.Top, DockStyle.Right, DockStyle.Bottom, DockStyle.None };

        public void Delete()
        {
            host.Controls.Remove(frame);
            frame.Dispose();
        }
    }
}
