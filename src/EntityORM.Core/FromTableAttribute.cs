using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies the table that a property is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FromTableAttribute : Attribute
    {
        /// <summary>
        /// Only names a table. The property's column mapping is set elsewhere.
        /// </summary>
        private string value;

        /// <summary>
        /// The name of the table.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        ///  Constructor for FromTableAttribute.
        /// </summary>
        /// <param name="value">The name of the table.</param>
        public FromTableAttribute(string value)
        {
            this.Value = value;
        }
    }
}
