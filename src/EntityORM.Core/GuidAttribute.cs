using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a property should have a Guid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GuidAttribute : Attribute
    {
        /// <summary>
        /// Constructor for GuidAttribute.
        /// </summary>
        public GuidAttribute() { }
    }
}
