using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a property should have a AutoNumber.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoNumberAttribute : Attribute
    {
        /// <summary>
        /// Constructor for AutoNumberAttribute.
        /// </summary>
        public AutoNumberAttribute() { }
    }
}
