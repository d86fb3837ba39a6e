using System;
using System.Collections.Generic;
using MetadataCache;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to describe a select of an entity type, which an <see cref="IDataProvider"/> writes as a command.
    /// </summary>
    public class Query
    {
        /// <summary>
        /// Used to instantiate an object representing <see cref="Query"/> type.
        /// </summary>
        /// <param name="entityType">The entity type to select.</param>
        /// <param name="limit">The most rows to select, none when 0.</param>
        /// <param name="condition">Object representing <see cref="Condition"/> type.</param>
        public Query(Type entityType, int limit, Condition condition)
        {
            // Reading the table name loads the entity's metadata on first use, which throws if the
            // entity type has an unmappable property.
            this.TableName = EntityMetadataCache.GetTableName(entityType);
            this.IsDistinct = EntityMetadataCache.IsDistinct(entityType);
            this.Limit = limit;
            // Condition is stored as given. Order and the item lists are created empty for each
            // query and have no setters, so they are never null.
            this.Condition = condition;
        }

        /// <summary>
        /// Gets or sets the most rows to select, none when 0.
        /// </summary>
        public int Limit { get; set; }

        /// <summary>
        /// Gets whether the rows are selected distinct.
        /// </summary>
        public bool IsDistinct { get; }

        /// <summary>
        /// Gets the name of the table to select from.
        /// </summary>
        public string TableName { get; }

        /// <summary>
        /// Gets the join written after the table.
        /// </summary>
        public string JoinCondition { get; }

        /// <summary>
        /// Gets the where expression.
        /// </summary>
        public Condition Condition { get; }

        /// <summary>
        /// Gets the order by expression.
        /// </summary>
        public Order Order { get; } = new Order();

        /// <summary>
        /// Gets the columns to select.
        /// </summary>
        public List<QueryItem> QueryItems { get; } = new List<QueryItem>();

        /// <summary>
        /// Gets the aliases of the rows' counts to select.
        /// </summary>
        public List<string> CountItems { get; } = new List<string>();

        /// <summary>
        /// Gets the columns to select summed.
        /// </summary>
        public List<QueryItem> SumItems { get; } = new List<QueryItem>();

        /// <summary>
        /// Gets the columns to select at their largest.
        /// </summary>
        public List<QueryItem> LargestItems { get; } = new List<QueryItem>();

        /// <summary>
        /// Gets the columns to select averaged.
        /// </summary>
        public List<QueryItem> AverageItems { get; } = new List<QueryItem>();

        /// <summary>
        /// Gets the columns to select at their smallest.
        /// </summary>
        public List<QueryItem> SmallestItems { get; } = new List<QueryItem>();

        /// <summary>
        /// Gets the columns to group by.
        /// </summary>
        public List<string> GroupItems { get; } = new List<string>();
    }
}
