using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to relate a property to a property of another entity type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RelationAttribute : Attribute
    {
        private Type entityType;
        private string property;

        /// <summary>
        /// The related entity type.
        /// </summary>
        public Type EntityType
        {
            get { return entityType; }
            set { entityType = value; }
        }

        /// <summary>
        /// The name of the related property in the related entity type.
        /// </summary>
        public string Property
        {
            get { return property; }
            set { property = value; }
        }

        /// <summary>
        ///  Constructor for RelationAttribute.
        /// </summary>
        /// <param name="entityType">The related entity type.</param>
        /// <param name="property">The name of the related property.</param>
        public RelationAttribute(Type entityType, string property)
        {
            // EntityType is matched against the owner type by FullName, and Property against the
            // owner's property names ignoring case.
            this.EntityType = entityType;
            this.Property = property;
        }
    }
}
