/*
 * Runs entities and queries against a SQLite file through SqliteStandIn, wrapping the SqlServer
 * and Oracle providers. UseSqliteFile points Config at a fresh temporary file and runs the setup
 * statements through Read. Read opens its own connection for each command and flattens each row
 * into pipe-joined invariant text for comparison. One test checks that a lazy property loads only
 * for a stored entity, and that a key containing a quote still matches. The other checks that each
 * provider's select carries columns, aggregates, grouping, order and limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EntityORM.Core;
using EntityORM.Stubs;
using Mono.Data.Sqlite;
using Xunit;

namespace EntityORM.Tests
{
    [MapTo("lazy_notes")]
    public class LazyNote : BaseEntity<LazyNote>
    {
        [PrimaryKey]
        public virtual int Id { get; set; }

        [LazyLoading, MapTo("note_text")]
        public virtual string Text { get; set; }
    }

    [MapTo("lazy_tags")]
    public class LazyTag : BaseEntity<LazyTag>
    {
        [PrimaryKey]
        public virtual string Code { get; set; }

        [LazyLoading]
        public virtual string Label { get; set; }
    }

    [MapTo("sales")]
    public class Sale : BaseEntity<Sale>
    {
        public virtual string Region { get; set; }
    }

    public class DatabaseTests
    {
        /// <summary>
        /// Config is static, so every entity and query that follows in the same test uses this file
        /// until the next call replaces it.
        /// </summary>
        private static void UseSqliteFile(IDataProvider provider, params string[] statements)
        {
            Config.DataProvider = new SqliteStandIn(provider);
            Config.ConnectionString = "Data Source=" + Path.GetTempFileName();
            foreach (string statement in statements)
            {
                Read(statement);
            }
        }

        // Runs a command on the stand-in's own connection, as BaseDAO does, and gives its rows as text.
        private static List<string> Read(string command)
        {
            List<string> rows = new List<string>();
            using (SqliteConnection connection = new SqliteConnection(Config.ConnectionString))
            {
                connection.Open();
                using (SqliteCommand sqliteCommand = new SqliteCommand(command, connection))
                using (SqliteDataReader reader = sqliteCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string[] values = new string[reader.FieldCount];
                        for (int index = 0; index < values.Length; index++)
                        {
                            // Invariant culture writes reals such as 2.25 with a dot, as the
                            // expected strings do; a real 9.0 comes out as "9".
                            values[index] = Convert.ToString(reader.GetValue(index), CultureInfo.InvariantCulture);
                        }
                        rows.Add(string.Join("|", values));
                    }
                }
            }
            return rows;
        }

        [Fact]
        public void TheFirstReadOfALazyPropertyLoadsTheRowOfItsKey()
        {
            UseSqliteFile(new SqlServer(),
                "create table lazy_notes (Id integer, note_text text)",
                "insert into lazy_notes values (1, 'first'), (2, 'second')",
                "create table lazy_tags (Code text, Label text)",
                "insert into lazy_tags values ('o''k', 'quoted'), ('x', 'other')");

            LazyNote stored = BaseEntity<LazyNote>.New();
            stored.Id = 2;
            // Marking it Unchanged, as a row read back would be, is what lets the first read of
            // Text load note_text for Id 2; after that load, Text is no longer pending.
            stored.EntityState = EntityState.Unchanged;
            Assert.Equal("second", stored.Text);
            Assert.DoesNotContain("Text", stored.PendingLazyLoadingProperties);

            // An Added entity does not load, even though row 2 exists: Text stays null and remains
            // pending.
            LazyNote added = BaseEntity<LazyNote>.New();
            added.Id = 2;
            Assert.Null(added.Text);
            Assert.Contains("Text", added.PendingLazyLoadingProperties);

            LazyTag tag = BaseEntity<LazyTag>.New();
            // The row was inserted with the quote doubled as 'o''k', so the key must keep its
            // quote through the lookup for "quoted" to come back.
            tag.Code = "o'k";
            tag.EntityState = EntityState.Unchanged;
            Assert.Equal("quoted", tag.Label);
        }

        [Fact]
        public void BothProvidersSelectCommandsReturnTheRowsOfTheQuery()
        {
            // Each pass gets a new empty file from UseSqliteFile, so the second create table of
            // sales does not meet the table made in the first pass.
            foreach (IDataProvider provider in new IDataProvider[] { new SqlServer(), new Oracle() })
            {
                UseSqliteFile(provider,
                    "create table sales (region text, product text, qty integer, price real)",
                    "insert into sales values ('north', 'apple', 3, 1.0), ('north', 'pear', 5, 2.0), ('south', 'apple', 2, 1.5), ('south', 'plum', 4, 3.0), ('east', 'fig', 9, 9.0)");

                Condition condition = new Condition();
                condition.SetExpression("sales.region <> 'east'");
                Query query = new Query(typeof(Sale), 0, condition);
                query.QueryItems.Add(new QueryItem("sales", "region", "region"));
                query.CountItems.Add("n");
                query.SumItems.Add(new QueryItem("sales", "qty", "total"));
                query.LargestItems.Add(new QueryItem("sales", "qty", "most"));
                query.AverageItems.Add(new QueryItem("sales", "price", "mean"));
                query.SmallestItems.Add(new QueryItem("sales", "qty", "least"));
                query.GroupItems.Add("sales.region");
                query.Order.SetExpression("region");
                // With east excluded, north has 2 rows, qty 3+5=8, largest 5, mean price
                // (1.0+2.0)/2=1.5 and smallest 3; south gives 2, 6, 4, (1.5+3.0)/2=2.25 and 2.
                // Ordering by region puts north first.
                Assert.Equal(new[] { "north|2|8|5|1.5|3", "south|2|6|4|2.25|2" }, Read(Config.DataProvider.GetSelectCommand(query)));

                Query everything = new Query(typeof(Sale), 0, new Condition());
                List<string> rows = Read(Config.DataProvider.GetSelectCommand(everything));
                Assert.Equal(5, rows.Count);
                // With no condition, all 5 rows come back, and the east row reads as region,
                // product, qty and price 9.0 written as 9.
                Assert.Contains("east|fig|9|9", rows);

                // The wrapped provider is asked directly, because SqliteStandIn replaces the limit
                // with SQLite's own clause; only the presence of 7 in the text is checked.
                everything.Limit = 7;
                Assert.Contains("7", provider.GetSelectCommand(everything));
            }
        }
    }
}
