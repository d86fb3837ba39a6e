using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Specifies that a property should be loaded from the database on its first read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LazyLoadingAttribute : Attribute
    {
        /// <summary>
        /// Constructor for LazyLoadingAttribute.
        /// </summary>
        public LazyLoadingAttribute() { }
    }
}
