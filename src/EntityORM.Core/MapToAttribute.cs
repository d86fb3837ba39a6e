using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to map an entity to a table, or a property to a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class MapToAttribute : Attribute
    {
        /// <summary>
        /// One attribute serves both uses. On a class the value is a table name, on a property a
        /// column name.
        /// </summary>
        private string value;

        /// <summary>
        /// The name of the table or column.
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        ///  Constructor for MapToAttribute.
        /// </summary>
        /// <param name="value">The name of the table or column.</param>
        public MapToAttribute(string value)
        {
            this.Value = value;
        }
    }
}
