using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies the value that a new entity gives a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultValueAttribute : Attribute
    {
        /// <summary>
        /// Attribute arguments must be constants, typeof or arrays, so values such as decimal or
        /// DateTime can't be given here directly.
        /// </summary>
        private object value;

        /// <summary>
        /// The default value of the property.
        /// </summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        ///  Constructor for DefaultValueAttribute.
        /// </summary>
        /// <param name="value">The default value of the property.</param>
        public DefaultValueAttribute(object value)
        {
            this.Value = value;
        }
    }
}
