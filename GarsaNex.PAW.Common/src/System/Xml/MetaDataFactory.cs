/*
 * Turns enum values into display strings and back, using each member's DescriptionAttribute and
 * otherwise its name. GetEnumDescription memoizes results in a concurrent dictionary, but only in
 * 32-bit processes. GetValueFromDescription does the reverse by scanning the enum's public fields.
 */
using System.ComponentModel;
using System.Reflection;

using System.Collections.Concurrent;

namespace System.Xml
{
    public static class MetaDataFactory
    {
        /// <summary>
        /// Caching is switched on only when the process is not 64-bit.
        /// </summary>
        private static readonly bool UseEnumDescriptionCache = !Environment.Is64BitProcess;
        private static readonly ConcurrentDictionary<Enum, string> _enumDescriptionCache = new ConcurrentDictionary<Enum, string>();
        public static string GetEnumDescription(Enum value)
        {
            if (!UseEnumDescriptionCache || value == null)
                return GetEnumDescriptionUncached(value);

            // Concurrent callers may both miss and compute; TryAdd keeps whichever result lands
            // first, and both results are equal.
            if (_enumDescriptionCache.TryGetValue(value, out var desc))
                return desc;

            desc = GetEnumDescriptionUncached(value);
            _enumDescriptionCache.TryAdd(value, desc);

            return desc;
        }

        private static string GetEnumDescriptionUncached(Enum value)
        {
            // Resolves the member by the value's name, then reads only the first
            // DescriptionAttribute it declares.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();
            // A field with a DescriptionAttribute matches only on that text, never on its own
            // name; e.g. Foo marked [Description("x")] is found by "x" but not by "Foo".
            foreach (var field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T)field.GetValue(null);
                }
            }
            // Thrown when no field matched, so callers must handle unknown strings.
            throw new ArgumentException("Not found.", nameof(description));
        }
    }
}
