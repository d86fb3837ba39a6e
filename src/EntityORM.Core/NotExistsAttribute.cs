using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a property has no column in the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotExistsAttribute : Attribute
    {
        /// <summary>
        /// Constructor for NotExistsAttribute.
        /// </summary>
        public NotExistsAttribute() { }
    }
}
