using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to apply an Aggregate (Sum, Max, Min ...) on a queryable column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AggregateAttribute : Attribute
    {
        /// <summary>
        /// No parameterless constructor exists, so every use must name an aggregate; AllowMultiple
        /// defaults to false, so only one per property.
        /// </summary>
        private Aggregate aggregate;

        /// <summary>
        /// An object of Aggregate type specifies that aggregate.
        /// </summary>
        public Aggregate Aggregate
        {
            get { return aggregate; }
            set { aggregate = value; }
        }

        /// <summary>
        ///  Constructor for Aggregate Attribute
        /// </summary>
        /// <param name="aggregate">Specifies an Aggregate expression</param>
        public AggregateAttribute(Aggregate aggregate)
        {
            this.Aggregate = aggregate;
        }
    }
}
