using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that the rows of an entity should be selected distinct.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DistinctAttribute : Attribute
    {
        /// <summary>
        /// Constructor for DistinctAttribute.
        /// </summary>
        public DistinctAttribute() { }
    }
}
