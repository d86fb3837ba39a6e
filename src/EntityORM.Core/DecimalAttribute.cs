using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies the decimal places of a column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DecimalAttribute : Attribute
    {
        /// <summary>
        /// The count isn't validated, so any int, including a negative one, is accepted.
        /// </summary>
        private int value;

        /// <summary>
        /// The decimal places of the column.
        /// </summary>
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        ///  Constructor for DecimalAttribute.
        /// </summary>
        /// <param name="value">The decimal places of the column.</param>
        public DecimalAttribute(int value)
        {
            this.Value = value;
        }
    }
}
