using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies the size of a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SizeAttribute : Attribute
    {
        /// <summary>
        /// Stored unchecked, so zero or negative sizes are accepted here and passed on as they are.
        /// </summary>
        private int value;

        /// <summary>
        /// The size of the column.
        /// </summary>
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        ///  Constructor for SizeAttribute.
        /// </summary>
        /// <param name="value">The size of the column.</param>
        public SizeAttribute(int value)
        {
            this.Value = value;
        }
    }
}
