// Office stand-in (host program's part, plain): the ribbon an add-in's custom UI XML describes. Callbacks named in
// the XML are found on the add-in by name and called with a control of the given id, as Office does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace OfficeStandIn
{
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id) { Id = id; }
        public string Id { get; }
    }

    public class Ribbon : IRibbonUI
    {
        private readonly object addin;
        private readonly XElement[] buttons;

        /// <summary>Reads the custom UI and calls its onLoad callback with this ribbon.</summary>
        public Ribbon(object addin, string customUI)
        {
            this.addin = addin;
            UI = XDocument.Parse(customUI);
            buttons = UI.Descendants().Where(e => e.Name.LocalName == "button" && e.Attribute("id") != null).ToArray();
            string onLoad = (string)UI.Root.Attribute("onLoad");
            if (onLoad != null)
                Call(onLoad, this);
        }

        public XDocument UI { get; }
        public int Invalidations { get; private set; }
        public event Action Invalidated;

        public void Invalidate()
        {
            Invalidations++;
            Invalidated?.Invoke();
        }

        public IEnumerable<string> ButtonIds => buttons.Select(b => (string)b.Attribute("id"));

        /// <summary>Every callback name the custom UI gives (onLoad, onAction, get...).</summary>
        public IEnumerable<string> Callbacks => UI.Descendants().Attributes()
            .Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).Select(a => a.Value).Distinct();

        public string Label(string id) => (string)Get(id, "label", "getLabel");
        public string Tip(string id) => (string)Get(id, "supertip", "getSupertip");

        /// <summary>A button shows when it and its group are visible.</summary>
        public bool Visible(string id)
        {
            XElement button = Button(id);
            return new[] { button, button.Parent }.All(e => (bool)(Get(e, "visible", "getVisible") ?? true));
        }

        public void Click(string id) => Call((string)Button(id).Attribute("onAction"), new RibbonControl(id));

        private XElement Button(string id) => buttons.Single(b => (string)b.Attribute("id") == id);

        private object Get(string id, string attribute, string callback) => Get(Button(id), attribute, callback);

        private object Get(XElement element, string attribute, string callback)
        {
            string name = (string)element.Attribute(callback);
            if (name != null)
                return Call(name, new RibbonControl((string)element.Attribute("id") ?? (string)element.Attribute("idMso")));
            string value = (string)element.Attribute(attribute);
            return value == null ? null : attribute == "visible" ? (object)bool.Parse(value) : value;
        }

        private object Call(string name, params object[] args) => addin.GetType().GetMethod(name).Invoke(addin, args);
    }
}
