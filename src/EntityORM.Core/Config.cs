namespace EntityORM.Core
{
    /// <summary>
    /// Holds the settings that the entities and the data access share.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Read by BaseDAO.getConnection each time a connection is opened, so a change applies to
        /// the next connection.
        /// </summary>
        private static string connectionString;

        /// <summary>
        /// Gets or sets the connection string of the database.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                connectionString = value;
            }
        }

        /// <summary>
        /// Supplies the connection, command and parameter types, the select text and the
        /// ObjectDelimiter. All data access reads it.
        /// </summary>
        private static IDataProvider dataProvider;

        /// <summary>
        /// Gets or sets the <see cref="IDataProvider"/> of the database.
        /// </summary>
        public static IDataProvider DataProvider
        {
            get
            {
                return dataProvider;
            }
            set
            {
                dataProvider = value;
            }
        }

        /// <summary>
        /// Both flags are static and shared by every entity type. Each defaults to true.
        /// </summary>
        private static bool automaticLazyLoading = true;

        /// <summary>
        /// Gets or sets whether the entities load their [LazyLoading] properties on first read (true by default).
        /// </summary>
        public static bool AutomaticLazyLoading
        {
            get
            {
                return automaticLazyLoading;
            }
            set
            {
                automaticLazyLoading = value;
            }
        }

        private static bool automaticMarkChanged = true;

        /// <summary>
        /// Gets or sets whether the entities track their changed properties (true by default).
        /// </summary>
        public static bool AutomaticMarkChanged
        {
            get
            {
                return automaticMarkChanged;
            }
            set
            {
                automaticMarkChanged = value;
            }
        }
    }
}
