using System;
using System.Linq;

namespace SoldaNor
{
    /// <summary>
    /// Simple attribute class for setting strings
    /// </summary>
    internal class StringValueAttribute : Attribute
    {
        private string _Value;

        internal StringValueAttribute(string Value)
        {
            _Value = Value;
        }

        /// <summary>
        /// Gets the <see cref="StringValueAttribute"/>.Value
        /// </summary>
        /// <value>The value</value>
        internal string Value
        {
            get { return _Value; }
        }


        /// <summary>
        /// Gets a String from an Enum
        /// </summary>
        /// <param name="value">Enum value</param>
        /// <returns>String Value</returns>
        public static string GetStringValue(Enum value)
        {
            string output = null;
            StringValueAttribute[] attrs = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            if (attrs.Length > 0)
            {
                output = attrs[0].Value;
            }

            return output;
        }
    }
}
