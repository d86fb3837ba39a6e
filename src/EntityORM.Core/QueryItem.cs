namespace EntityORM.Core
{
    /// <summary>
    /// Used to hold a column of a <see cref="Query"/>.
    /// </summary>
    public class QueryItem
    {
        /// <summary>
        /// Used to instantiate an object representing <see cref="QueryItem"/> type.
        /// </summary>
        /// <param name="table">A string expression representing the table of the column.</param>
        /// <param name="field">A string expression representing the column.</param>
        /// <param name="alias">A string expression representing the name the column is selected as.</param>
        public QueryItem(string table, string field, string alias)
        {
            // Stored as given with no checks, so a null table, field or alias reaches whatever
            // writes the command.
            this.Table = table;
            this.Field = field;
            this.Alias = alias;
        }

        /// <summary>
        /// Gets a string expression representing the table of the column.
        /// </summary>
        public string Table { get; }

        /// <summary>
        /// Gets a string expression representing the column.
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// Gets a string expression representing the name the column is selected as.
        /// </summary>
        public string Alias { get; }
    }
}
