// Stand-in for the SQL Server and Oracle servers, which can't run here: it runs the commands of the
// provider it is given (SqlServer or Oracle) on a SQLite file through Mono.Data.Sqlite.
// Config.ConnectionString holds "Data Source=FILE" while it is the Config.DataProvider.
using System;
using EntityORM.Core;
using Mono.Data.Sqlite;

namespace EntityORM.Stubs
{
    public class SqliteStandIn : IDataProvider
    {
        private readonly IDataProvider provider;

        public SqliteStandIn(IDataProvider provider)
        {
            this.provider = provider;
        }

        public Type Connection => typeof(SqliteConnection);
        public Type Command => typeof(SqliteCommand);
        public Type Parameter => typeof(SqliteParameter);
        public string DefaultNumericValue => provider.DefaultNumericValue;
        public string DefaultBooleanValue => provider.DefaultBooleanValue;
        public int DefaultYearValue => provider.DefaultYearValue;
        public int DefaultMonthValue => provider.DefaultMonthValue;
        public int DefaultDayValue => provider.DefaultDayValue;
        public string ObjectDelimiter => provider.ObjectDelimiter;
        public string DateFormat => provider.DateFormat;
        public string StartCastText => provider.StartCastText;
        public string EndCastText => provider.EndCastText;
        public string StartCastNumber => provider.StartCastNumber;
        public string EndCastNumber => provider.EndCastNumber;
        public string BooleanTrueValue => provider.BooleanTrueValue;
        public string BooleanFalseValue => provider.BooleanFalseValue;
        public string OrderAscending => provider.OrderAscending;
        public string OrderDescending => provider.OrderDescending;
        public AutoNumberReturnType AutoNumberReturnType => provider.AutoNumberReturnType;

        // The providers' limit clauses are their own servers' syntax: SQLite gets its own instead.
        public string GetSelectCommand(Query query)
        {
            int limit = query.Limit;
            query.Limit = 0;
            string command = provider.GetSelectCommand(query);
            query.Limit = limit;
            return limit > 0 ? command + " limit " + limit : command;
        }

        public string GetAutoNumberCommand(string autoNumberFieldName)
        {
            return provider.GetAutoNumberCommand(autoNumberFieldName);
        }
    }
}
