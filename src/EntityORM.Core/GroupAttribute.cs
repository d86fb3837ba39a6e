using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a queryable column should be grouped.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GroupAttribute : Attribute
    {
        /// <summary>
        /// Constructor for GroupAttribute.
        /// </summary>
        public GroupAttribute() { }
    }
}
