// Stands in for the ParseCommandLine library (not served by NuGet), written from its only caller, DRASANEX.Domain's ConsoleManager.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ParseCommandLine
{
    /// <summary>
    /// Applies command line arguments to the public properties of a parameter class, converting each value to the property's type.
    /// A property <c>X</c> given on the command line also gets its flag <c>XChanged</c> (when the class has one) set to true.
    /// </summary>
    public class PropertyParameterParser : CommandLineArgumentParser
    {
        public PropertyParameterParser(string[] args)
            : base(args)
        {
        }

        public override void SetDefaults(object value)
        {
            foreach (PropertyInfo property in settableProperties(value))
            {
                var defaultValue = property.GetCustomAttribute<DefaultValueAttribute>();
                if (defaultValue == null)
                    continue;

                object converted = defaultValue.Value;
                if (converted != null && !property.PropertyType.IsInstanceOfType(converted))
                    converted = convert(property.PropertyType, Convert.ToString(converted, System.Globalization.CultureInfo.InvariantCulture));
                property.SetValue(value, converted);
            }
        }

        protected override bool applyArgument(object value, string name, string argumentValue)
        {
            PropertyInfo property = settableProperties(value).FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (property == null)
                return false;

            if (argumentValue == null)
                argumentValue = property.PropertyType == typeof(bool) ? "true" : string.Empty;
            try
            {
                property.SetValue(value, convert(property.PropertyType, argumentValue));
            }
            catch (Exception)
            {
                // A value that does not convert is not applied: its flag stays unset, so the caller's rules report it.
                return false;
            }

            PropertyInfo changed = value.GetType().GetProperty(property.Name + "Changed", BindingFlags.Public | BindingFlags.Instance);
            if (changed != null && changed.CanWrite && changed.PropertyType == typeof(bool))
                changed.SetValue(value, true);
            return true;
        }

        protected override void writeProperties(object value, bool withValues)
        {
            Type type = value.GetType();
            Console.WriteLine(type.Name);
            foreach (PropertyInfo property in settableProperties(value))
            {
                // The XChanged flags are set by the parser, not given on the command line.
                if (property.Name.EndsWith("Changed") && type.GetProperty(property.Name.Substring(0, property.Name.Length - "Changed".Length)) != null)
                    continue;

                string shown = withValues ? Convert.ToString(property.GetValue(value)) : "<" + describeType(property.PropertyType) + ">";
                var defaultValue = property.GetCustomAttribute<DefaultValueAttribute>();
                var description = property.GetCustomAttribute<DescriptionAttribute>();
                Console.WriteLine("  {0,-40} {1}{2}",
                    "/" + property.Name + "=" + shown,
                    defaultValue == null ? string.Empty : "(default: " + Convert.ToString(defaultValue.Value) + ") ",
                    description == null ? string.Empty : description.Description);
            }
        }

        private static PropertyInfo[] settableProperties(object value)
        {
            return value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0).ToArray();
        }

        private static object convert(Type type, string text)
        {
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text.Trim(), true);
            return TypeDescriptor.GetConverter(type).ConvertFromString(text.Trim());
        }

        private static string describeType(Type type)
        {
            return type.IsEnum ? string.Join("|", Enum.GetNames(type)) : type.Name;
        }
    }
}
