using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a null value of a property should be read as zero.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NullAsZeroAttribute : Attribute
    {
        /// <summary>
        /// Constructor for NullAsZeroAttribute.
        /// </summary>
        public NullAsZeroAttribute() { }
    }
}
