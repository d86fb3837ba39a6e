/*
 * Implements the EntityORM.Core.IDataProvider contract for System.Data.OracleClient by reporting
 * the ADO.NET connection, command and parameter types, a set of fixed text fragments and default
 * values, and by building query text. Every fragment is stored Base64-encoded and decoded through
 * TextUtil each time a property is read, with nothing cached. GetSelectCommand walks a Query in a
 * fixed order into one StringBuilder: field list, counts, aggregates, source table, join,
 * condition, limit, grouping and ordering. AppendAggregates is the helper shared by the four
 * aggregate kinds.
 */
namespace EntityORM
{
    public class Oracle : EntityORM.Core.IDataProvider
    {
        public Oracle()
        {
        }

        /// <summary>
        /// This writes the static EntityORM.Core.Config.ConnectionString, so the most recently
        /// constructed instance decides the value every reader of Config sees; the parameterless
        /// constructor leaves it unchanged.
        /// </summary>
        public Oracle(string connectionString)
        {
            EntityORM.Core.Config.ConnectionString = connectionString;
        }

        /// <summary>
        /// Connection, Command and Parameter return Type objects, not instances.
        /// </summary>
        public System.Type Connection
        {
            get
            {
                return typeof(System.Data.OracleClient.OracleConnection);
            }
        }

        public System.Type Command
        {
            get
            {
                return typeof(System.Data.OracleClient.OracleCommand);
            }
        }

        public System.Type Parameter
        {
            get
            {
                return typeof(System.Data.OracleClient.OracleParameter);
            }
        }

        public string DefaultNumericValue
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("MAA=");
            }
        }

        public string DefaultBooleanValue
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("MAA=");
            }
        }

        /// <summary>
        /// The year, month and day defaults are returned as separate integers (1900, 1 and 1)
        /// rather than as a single date value.
        /// </summary>
        public int DefaultYearValue
        {
            get
            {
                return 1900;
            }
        }

        public int DefaultMonthValue
        {
            get
            {
                return 1;
            }
        }

        public int DefaultDayValue
        {
            get
            {
                return 1;
            }
        }

        public string ObjectDelimiter
        {
            get
            {
                return string.Empty;
            }
        }

        public string DateFormat
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("JwB7ADAAfQB7ADEAfQB7ADIAfQAnAA==");
            }
        }

        public string StartCastText
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("YwBhAHMAdAAoAA==");
            }
        }

        public string EndCastText
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("");
            }
        }

        public string StartCastNumber
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("YwBhAHMAdAAoAA==");
            }
        }

        public string EndCastNumber
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("IABhAHMAIABuAHUAbQBiAGUAcgApAA==");
            }
        }

        public string BooleanTrueValue
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("MQA=");
            }
        }

        public string BooleanFalseValue
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("MAA=");
            }
        }

        public string OrderAscending
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("QQBTAEMA");
            }
        }

        public string OrderDescending
        {
            get
            {
                return TextUtil.DecodeBase64Unicode("RABFAFMAQwA=");
            }
        }

        /// <summary>
        /// Reports OutputParameter, so the generated key is expected to come back through a command
        /// parameter; GetAutoNumberCommand supplies the matching text.
        /// </summary>
        public EntityORM.Core.AutoNumberReturnType AutoNumberReturnType
        {
            get
            {
                return EntityORM.Core.AutoNumberReturnType.OutputParameter;
            }
        }

        /// <summary>
        /// Each section below is written only when its collection is non-empty or its value is set,
        /// and the sections always appear in the order they are tested.
        /// </summary>
        public string GetSelectCommand(EntityORM.Core.Query query)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(TextUtil.DecodeBase64Unicode("cwBlAGwAZQBjAHQAIAA="));

            // Write distinct if asked
            if (query.IsDistinct)
            {
                builder.Append(TextUtil.DecodeBase64Unicode("ZABpAHMAdABpAG4AYwB0ACAA"));
            }

            // Write the fields to select
            if (query.QueryItems.Count == 0)
            {
                // With no query items, one fixed fragment replaces the whole field list.
                builder.Append(TextUtil.DecodeBase64Unicode("KgA="));
            }
            else
            {
                foreach (var item in query.QueryItems)
                {
                    builder.Append(string.Format(TextUtil.DecodeBase64Unicode("ewAwAH0ALgB7ADEAfQA="), item.Table, item.Field));
                    // The alias part is added only when the alias differs from the field name
                    // under ordinal, case-sensitive string comparison, so Field "Id" with Alias
                    // "Id" gets none, while Alias "id" or "Key" does.
                    if (item.Field != item.Alias)
                    {
                        builder.Append(string.Format(TextUtil.DecodeBase64Unicode("IABhAHMAIAB7ADAAfQA="), item.Alias));
                    }

                    builder.Append(TextUtil.DecodeBase64Unicode("LAAgAA=="));
                }

                // Drops the last two characters, so the fragment appended after each item must be
                // exactly two characters long.
                builder.Remove(builder.Length - 2, 2);
            }

            // Count if there is one
            if (query.CountItems.Count > 0)
            {
                // One fragment goes before the first count item, and each count item is followed
                // by the same two-character text that is trimmed after the loop.
                builder.Append(TextUtil.DecodeBase64Unicode("LAAgAA=="));
                foreach (var countItem in query.CountItems)
                {
                    builder.Append(string.Format(TextUtil.DecodeBase64Unicode("YwBvAHUAbgB0ACgAKgApACAAYQBzACAAewAwAH0ALAAgAA=="), countItem));
                }

                builder.Remove(builder.Length - 2, 2);
            }

            // Write sum if there is one
            AppendAggregates(builder, query.SumItems, TextUtil.DecodeBase64Unicode("cwB1AG0A"));

            // Write max if there is one
            AppendAggregates(builder, query.LargestItems, TextUtil.DecodeBase64Unicode("bQBhAHgA"));

            // Write avg if there is one
            AppendAggregates(builder, query.AverageItems, TextUtil.DecodeBase64Unicode("YQB2AGcA"));

            // Write min if there is one
            AppendAggregates(builder, query.SmallestItems, TextUtil.DecodeBase64Unicode("bQBpAG4A"));

            // Write the from
            builder.Append(string.Format(TextUtil.DecodeBase64Unicode("IABmAHIAbwBtACAAewAwAH0AIAA="), query.TableName));

            // Write the join
            builder.Append(string.Format(TextUtil.DecodeBase64Unicode("ewAwAH0AIAA="), query.JoinCondition));

            // Write the where
            if (query.Condition.ToString() != null)
            {
                // The condition is written only when Condition.ToString() returns a non-null
                // string.
                builder.Append(string.Format(TextUtil.DecodeBase64Unicode("dwBoAGUAcgBlACAAewAwAH0AIAA="),  query.Condition.ToString()));
            }

            // Write the where for the limit
            if (query.Limit > 0)
            {
                // The same null test as the condition block picks the fragment here, which keeps
                // the two in step: one fragment when no condition text was written, the other when
                // it was. A Limit of zero or less writes nothing.
                if (query.Condition.ToString() == null)
                {
                    builder.Append(TextUtil.DecodeBase64Unicode("dwBoAGUAcgBlACAA"));
                }
                else
                {
                    builder.Append(TextUtil.DecodeBase64Unicode("YQBuAGQAIAA="));
                }

                // The numeric limit fills the template's single placeholder.
                builder.Append(string.Format(TextUtil.DecodeBase64Unicode("cgBvAHcAbgB1AG0AIAA8AD0AIAB7ADAAfQAgAA=="), query.Limit));
            }

            // Write the group by if there is one
            if (query.GroupItems.Count > 0)
            {
                builder.Append(TextUtil.DecodeBase64Unicode("ZwByAG8AdQBwACAAYgB5ACAA"));
                foreach (var groupItem in query.GroupItems)
                {
                    builder.Append(string.Format(TextUtil.DecodeBase64Unicode("ewAwAH0ALAAgAA=="), groupItem));
                }

                // After the trailing two characters are trimmed, a fixed fragment is appended so
                // that the ordering section can follow.
                builder.Remove(builder.Length - 2, 2);
                builder.Append(TextUtil.DecodeBase64Unicode("IAA="));
            }

            // Write order by
            if (query.Order.ToString() != null)
            {
                // Ordering is written last and only when Order.ToString() is non-null.
                builder.Append(string.Format(TextUtil.DecodeBase64Unicode("bwByAGQAZQByACAAYgB5ACAAewAwAH0A"), query.Order.ToString()));
            }

            // return the string
            return builder.ToString();
        }

        /// <summary>
        /// For a non-empty list this writes a leading fragment, then formats each item with the
        /// function text, table, field and alias, and trims the two trailing characters. An empty
        /// list leaves the builder unchanged. Because the four calls run in sequence, sums appear
        /// before maxima, averages and minima.
        /// </summary>
        private void AppendAggregates(System.Text.StringBuilder builder, System.Collections.Generic.List<EntityORM.Core.QueryItem> items, string function)
        {
            // Write the aggregated data
            if (items.Count > 0)
            {
                builder.Append(TextUtil.DecodeBase64Unicode("LAAgAA=="));
                foreach (var item in items)
                {
                    builder.Append(string.Format(TextUtil.DecodeBase64Unicode("ewAwAH0AKAB7ADEAfQAuAHsAMgB9ACkAIABhAHMAIAB7ADMAfQAsACAA"), function, item.Table, item.Field, item.Alias));
                }

                builder.Remove(builder.Length - 2, 2);
            }
        }

        /// <summary>
        /// The field name is the template's only format argument.
        /// </summary>
        public string GetAutoNumberCommand(string autoNumberFieldName)
        {
            return string.Format(TextUtil.DecodeBase64Unicode("IAByAGUAdAB1AHIAbgBpAG4AZwAgAHsAMAB9ACAAaQBuAHQAbwAgADoAewAwAH0A"), autoNumberFieldName);
        }
    }
}
