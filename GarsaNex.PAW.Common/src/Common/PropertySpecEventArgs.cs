/*
 * Carries a PropertySpec and a settable value, so a get handler can supply the value and a set
 * handler can read it.
 */
using System;

namespace GarsaNex.PAW.Common
{
	public class PropertySpecEventArgs : EventArgs
	{
		public PropertySpecEventArgs(PropertySpec property, object val)
		{
			this.property = property;
			this.val = val;
		}

		public PropertySpec Property
		{
			get { return property; }
		}

		public object Value
		{
			get { return val; }
			set { val = value; }
		}

		PropertySpec property;
		object val;
	}
}
