/*
 * Describes one property by its display name, internal name, type name, category, description,
 * default value, editor and converter type names, and an attribute array. Every constructor ends
 * in the six-argument constructor, which stores the common fields and clears the attributes. Some
 * also pass through the eight-argument string constructor, which adds the editor and converter
 * names. Overloads taking Type values convert them to assembly-qualified name strings first. Being
 * read-only is not a field of its own: SetReadOnly records it by putting ReadOnlyAttribute.Yes in
 * the attribute array.
 */
using System;
using System.ComponentModel;

namespace GarsaNex.PAW.Common
{
	public class PropertySpec
	{
		/// <summary>
		/// Works only while no attributes are set: it creates a one-element array and returns true.
		/// An existing array is left untouched and the method returns false, even if that array
		/// lacks ReadOnlyAttribute.
		/// </summary>
		public bool SetReadOnly()
		{
			if(attributes==null)
			{
				attributes = new Attribute[1];
				attributes[0]=ReadOnlyAttribute.Yes;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Defaults for the omitted values are null. Later property setters can fill them in.
		/// </summary>
		public PropertySpec(string name, string internalName, string type)
		: this(name, internalName, type, null, null, null)
		{
		}


		/// <summary>
		/// Any Type argument in these overloads must be non-null, because AssemblyQualifiedName is
		/// read before the body runs.
		/// </summary>
		public PropertySpec(string name, string internalName, Type type)
			: this(name, internalName, type.AssemblyQualifiedName, null, null, null)
		{
		}


		public PropertySpec(string name, string internalName, string type, string category)
		: this(name, internalName,type, category, null, null)
		{
		}


		public PropertySpec(string name, string internalName, Type type, string category)
		: this(name, internalName,type.AssemblyQualifiedName, category, null, null)
		{
		}


		/// <summary>
		/// This runs after the six-argument constructor has cleared the attributes, so SetReadOnly
		/// always succeeds here.
		/// </summary>
		public PropertySpec(string name, string internalName, string type, string category, string description, bool bReadOnly)
			: this(name, internalName, type, category, description, null)
		{
			if(bReadOnly)
			{
				SetReadOnly();
			}
				
		}

		public PropertySpec(string name,string internalName, string type, string category, string description)
			: this(name, internalName, type, category, description, null)
		{
		}


		public PropertySpec(string name, string internalName, Type type, string category, string description)
			: this(name,internalName, type.AssemblyQualifiedName, category, description, null)
		{
		}
		

		
		public PropertySpec(string name,string internalName, Type type, string category, string description,bool ReadOnly)
			: this(name,internalName, type.AssemblyQualifiedName, category, description, null)
		{
			if(ReadOnly)
			{
				SetReadOnly();
			}
		}


		/// <summary>
		/// This is the constructor that every other overload reaches. It resets attributes to null,
		/// so a spec starts with no attributes unless SetReadOnly or the Attributes setter adds
		/// them.
		/// </summary>
		public PropertySpec(string name, string internalName, string type, string category, string description, 
			object defaultValue)
		{
			this.name = name;
			this.internalName = internalName;
			this.type = type;
			this.category = category;
			this.description = description;
			this.defaultValue = defaultValue;
			this.attributes = null;
		}

		public PropertySpec(string name, string internalName, Type type, string category, string description, 
			object defaultValue,bool ReadOnly)
			: this(name,internalName, type.AssemblyQualifiedName, category, description, defaultValue)
		{
			if(ReadOnly)
			{
				SetReadOnly();
			}
		}

		/// <summary>
		/// The editor and typeConverter values are stored as type-name strings. The overloads below
		/// pass Type arguments through AssemblyQualifiedName into this one.
		/// </summary>
		public PropertySpec(string name, string internalName, string type, string category, string description, 
			object defaultValue, string editor, string typeConverter)
			: this(name, internalName, type, category, description, defaultValue)
		{
			this.editor = editor;
			this.typeConverter = typeConverter;
		}

		public PropertySpec(string name, string internalName, Type type, string category, string description, 
			object defaultValue, string editor, string typeConverter)
			: this(name, internalName, type.AssemblyQualifiedName, category, description, defaultValue, editor, typeConverter)
		{
		}

		public PropertySpec(string name, string internalName, string type, string category, string description, 
			object defaultValue, Type editor, string typeConverter)
			: this(name, internalName, type, category, description, defaultValue, editor.AssemblyQualifiedName, typeConverter)
		{
		}

		public PropertySpec(string name,string internalName, Type type, string category, string description, 
			object defaultValue, Type editor, string typeConverter)
			: this(name, internalName, type.AssemblyQualifiedName, category, description, defaultValue, editor.AssemblyQualifiedName, typeConverter)
		{
		}

		public PropertySpec(string name,string internalName, string type, string category, string description, 
			object defaultValue, string editor, Type typeConverter)
			: this(name, internalName, type, category, description, defaultValue, editor, typeConverter.AssemblyQualifiedName)
		{
		}

		public PropertySpec(string name,string internalName, Type type, string category, string description, 
			object defaultValue, string editor, Type typeConverter)
			: this(name, internalName, type.AssemblyQualifiedName, category, description, defaultValue, editor, typeConverter.AssemblyQualifiedName)
		{
		}

		public PropertySpec(string name,string internalName, string type, string category, string description, 
			object defaultValue, Type editor, Type typeConverter)
			: this(name, internalName, type, category, description, defaultValue, editor.AssemblyQualifiedName, typeConverter.AssemblyQualifiedName)
		{
		}

		public PropertySpec(string name, string internalName, Type type, string category, string description, 
			object defaultValue, Type editor, Type typeConverter)
			: this(name, internalName, type.AssemblyQualifiedName, category, description, defaultValue, editor.AssemblyQualifiedName, typeConverter.AssemblyQualifiedName)
		{
		}

		/// <summary>
		/// Returns and replaces the array itself. Assigning a non-null array here makes later
		/// SetReadOnly calls return false.
		/// </summary>
		public System.Attribute[] Attributes
		{
			get { return this.attributes; }
			set { this.attributes = value; }
		}

		public string Category
		{
			get { return this.category; }
			set { this.category = value; }
		}

		public string ConverterTypeName
		{
			get { return this.typeConverter; }
			set { this.typeConverter = value; }
		}

		public object DefaultValue
		{
			get { return this.defaultValue; }
			set { this.defaultValue = value; }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		public string EditorTypeName
		{
			get { return this.editor; }
			set { this.editor = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Kept separately from Name. PropertyTable keys its values by Name, not by this value.
		/// </summary>
		public string InternalName
		{
			get { return this.internalName; }
			set { this.internalName = value; }
		}

		/// <summary>
		/// The type is held as a string, assembly-qualified when it was given as a Type.
		/// </summary>
		public string TypeName
		{
			get { return this.type; }
			set { this.type = value; }
		}

		private Attribute[] attributes;
		private string category;
		private object defaultValue;
		private string description;
		private string editor;
		private string name;
		private string internalName;
		private string type;
		private string typeConverter;
	}
}
