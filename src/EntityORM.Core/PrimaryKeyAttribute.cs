using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a property is part of the primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
        /// <summary>
        /// Constructor for PrimaryKeyAttribute.
        /// </summary>
        public PrimaryKeyAttribute() { }
    }
}
