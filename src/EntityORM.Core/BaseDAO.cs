using System;
using System.Data;
using System.Text;
using FieldKinds;
using Mapping;
using MetadataCache;

namespace EntityORM.Core
{
    /// <summary>
    /// Data access for one entity type. Every connection, command and parameter object is built
    /// from the types in Config.DataProvider, so it must be set before any call.
    /// </summary>
    internal class BaseDAO<EntityType>
    {
        /// <summary>
        /// Used to read data from database.
        /// </summary>
        /// <param name="query">Object representing <see cref="Query"/> type.</param>
        /// <returns>An <see cref="IDataReader"/> representing the result of specified query.</returns>
        public IDataReader GetDataReader(Query query)
        {
            // The connection is already open here. Ownership passes to the returned reader, so the
            // caller must dispose the reader to close it, as OnLazyLoading does with its using
            // block.
            IDbConnection connection = getConnection();

            try
            {
                using (IDbCommand dbCommand = getCommand(connection))
                {
                    dbCommand.CommandText = Config.DataProvider.GetSelectCommand(query);

                    // CloseConnection ties the connection's lifetime to the reader, not to this
                    // method.
                    return dbCommand.ExecuteReader(CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                connection.Close(); // The reader closes the connection only once it is handed out.
                throw;
            }
        }

        /// <summary>
        /// Used to get a properly formatted expression based on <see cref="Query"/> type expression.
        /// </summary>
        /// <param name="expression">A string expression representing query expression.</param>
        /// <returns>A string expression representing formatted form of specified expression.</returns>
        public static string GetFixedExpression(string expression)
        {
            // A null expression stays null, so a Condition with no expression passes through
            // unchanged.
            if (expression == null)
            {
                return null;
            }

            // Every '$' is dropped and empty pieces are discarded. "$Id$ = '5'" splits into "Id"
            // and " = '5'", and only the pieces that name a mapped property get rewritten.
            string[] splitters = expression.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder stringBuilder = new StringBuilder();

            foreach (string item in splitters)
            {
                // Any piece containing the decoded marker is treated as literal text and is never
                // looked up as a property.
                if (item.Contains(TextHelpers.DecodeBase64("IAA=")))
                {
                    stringBuilder.Append(item);
                    continue;
                }

                FieldMapping entityAttributesStructure = EntityMetadataCache.FindColumn(typeof(EntityType), item);

                // An unknown name is copied unchanged, without the '$' signs around it.
                if (entityAttributesStructure == null)
                {
                    stringBuilder.Append(item);
                    continue;
                }

                // A known property is replaced by its column alias, wrapped in the provider's
                // ObjectDelimiter through the decoded format.
                stringBuilder.Append(String.Format(TextHelpers.DecodeBase64("ewAwAH0AewAxAH0AewAwAH0A"), Config.DataProvider.ObjectDelimiter, entityAttributesStructure.GetAliasName() /* Replace property name by it's alias. */));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gets the original data type of specified field in <see cref="IDataReader"/> type.
        /// </summary>
        /// <param name="reader">Object representing <see cref="IDataReader"/> type.</param>
        /// <param name="field">Object representing <see cref="FieldMapping"/> type.</param>
        /// <param name="mapAlias">Specifies whether to get type by field alias.</param>
        /// <returns>An object representing the data type of the field.</returns>
        public static object GetTypedValue(IDataReader reader, FieldMapping field, bool mapAlias)
        {
            // Chooses which substitute value is used when the column is NULL.
            FieldKind fieldDataType = field.GetDataType(); // The type is based on the type of the property.

            object value = null;

            // When mapAlias is true the column is looked up by property name, otherwise by alias.
            // GetOrdinal throws if the reader has no such column.
            if (mapAlias)
            {
                value = reader.GetValue(reader.GetOrdinal(field.GetPropertyName())); // Get the value from the reader using alias.
            }
            else
            {
                value = reader.GetValue(reader.GetOrdinal(field.GetAliasName())); // Get the value from the reader using column name.
            }

            switch (fieldDataType)
            {
                // A NULL Integer or Long column becomes a boxed int 0.
                case FieldKind.Integer:
                case FieldKind.Long:
                {
                    if (value.Equals(DBNull.Value))
                    {
                        return 0;
                    }

                    break;
                }
                case FieldKind.Decimal:
                {
                    if (value.Equals(DBNull.Value))
                    {
                        return new decimal(0);
                    }

                    break;
                }
                case FieldKind.DateTime:
                {
                    // A NULL date becomes a fixed default date rather than null.
                    if (value.Equals(DBNull.Value))
                    {
                        return new DateTime(1900, 1, 1);
                    }

                    break;
                }
                case FieldKind.Boolean:
                {
                    if (value.Equals(DBNull.Value))
                    {
                        return false;
                    }

                    break;
                }
                // Text, Binary and any other kind keep NULL as null.
                default:
                {
                    if (value.Equals(DBNull.Value))
                    {
                        return null;
                    }

                    break;
                }
            }

            // Values that are not NULL are returned exactly as the reader gave them, with no
            // conversion.
            return value;
        }

        /// <summary>
        /// Used to get an <see cref="IDbDataParameter"/> type object from specified field.
        /// </summary>
        /// <param name="field">Object representing <see cref="FieldMapping"/> type.</param>
        /// <returns>An object representing <see cref="IDbDataParameter"/> type.</returns>
        protected IDbDataParameter getParameter(FieldMapping field)
        {
            // The parameter is named after the column alias, not the property name.
            IDbDataParameter parameter = (IDbDataParameter)Activator.CreateInstance(Config.DataProvider.Parameter);

            parameter.ParameterName = field.GetAliasName();
            parameter.Direction = ParameterDirection.Output;

            // Binary gets its own DbType, and Text plus any unlisted kind fall back to String.
            switch (field.GetDataType())
            {
                case FieldKind.Integer:
                {
                    parameter.DbType = DbType.Int32;

                    break;
                }
                case FieldKind.Long:
                {
                    parameter.DbType = DbType.Int64;

                    break;
                }
                case FieldKind.Decimal:
                {
                    parameter.DbType = DbType.Decimal;

                    break;
                }
                case FieldKind.DateTime:
                {
                    parameter.DbType = DbType.DateTime;

                    break;
                }
                case FieldKind.Boolean:
                {
                    parameter.DbType = DbType.Boolean;

                    break;
                }
                case FieldKind.Binary:
                {
                    parameter.DbType = DbType.Binary;

                    break;
                }
                default:
                {
                    parameter.DbType = DbType.String;

                    break;
                }
            }

            return parameter;
        }

        /// <summary>
        /// Used to get an <see cref="IDbCommand"/> type object.
        /// </summary>
        /// <param name="connection">The connection to underlying data source.</param>
        /// <returns>An object representing <see cref="IDbCommand"/> type.</returns>
        protected IDbCommand getCommand(IDbConnection connection)
        {
            // Returns null for a connection that isn't open. Connections from getConnection are
            // always opened first.
            if (connection.State == ConnectionState.Open) // Check the state of the connection. We need to fetch the command only when the connection is open.
            {
                IDbCommand dbCommand = (IDbCommand)Activator.CreateInstance(Config.DataProvider.Command);

                dbCommand.Connection = connection;

                return dbCommand;
            }

            return null;
        }

        /// <summary>
        /// Used to get an <see cref="IDbConnection"/> type object.
        /// </summary>
        /// <returns>An object representing <see cref="IDbConnection"/> type.</returns>
        protected IDbConnection getConnection()
        {
            IDbConnection connection = (IDbConnection)Activator.CreateInstance(Config.DataProvider.Connection);

            connection.ConnectionString = Config.ConnectionString;

            connection.Open();

            return connection;
        }
    }
}
