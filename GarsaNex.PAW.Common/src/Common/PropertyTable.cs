/*
 * Stores property values in a Hashtable keyed by each PropertySpec's Name. The indexer and the
 * get/set overrides share that storage.
 */
using System.Collections;

namespace GarsaNex.PAW.Common
{
	public class PropertyTable : PropertyBag
	{
		public PropertyTable()
		{
			this.propValues = new Hashtable();
		}

		public object this[string key]
		{
			get { return this.propValues[key]; }
			set { this.propValues[key] = value; }
		}

		protected override void OnGetValue(PropertySpecEventArgs e)
		{
			// The value is filled in before base.OnGetValue runs; a name with no entry yields
			// null.
			e.Value = this.propValues[e.Property.Name];
			base.OnGetValue (e);
		}

		protected override void OnSetValue(PropertySpecEventArgs e)
		{
			this.propValues[e.Property.Name] = e.Value;
			base.OnSetValue (e);
		}

		private Hashtable propValues;
	}
}
