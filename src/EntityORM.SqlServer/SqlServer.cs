/*
 * Builds SQL Server query text for the EntityORM data-provider interface, and supplies the
 * SqlClient connection, command and parameter types plus the default and literal values the
 * provider reports. Nearly every literal is stored as Base64 and turned back into text through
 * StringHelper.DecodeBase64Text each time a property or method is called. GetSelectCommand
 * assembles a select statement piece by piece from a Query, and it uses AppendAggregates once for
 * each of four aggregate lists.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using EntityORM.Core;

internal static class StringHelper
{
    /// <summary>
    /// Reads the input as Base64, then as UTF-16 little-endian text (Encoding.Unicode), so each
    /// character takes two bytes; input that is not valid Base64 throws FormatException from
    /// Convert.FromBase64String.
    /// </summary>
    internal static string DecodeBase64Text(string s)
    {
        // Base64 + Unicode decoding
        byte[] bytes = Convert.FromBase64String(s);
        string decoded = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        return decoded;
    }
}

namespace EntityORM
{

public class SqlServer : IDataProvider
{
	public SqlServer()
	{
	}

	/// <summary>
	/// The connection string goes to Config.ConnectionString rather than to a field, because this
	/// class declares no fields of its own.
	/// </summary>
	public SqlServer(string connectionString)
	{
		Config.ConnectionString = connectionString;
	}

	public Type Connection => typeof(SqlConnection);

	public Type Command => typeof(SqlCommand);

	public Type Parameter => typeof(SqlParameter);

	public string DefaultNumericValue
	{
            get
            {
                return StringHelper.DecodeBase64Text("MAA=");
            }
        }

	public string DefaultBooleanValue
	{
            get
            {
                return StringHelper.DecodeBase64Text("MAA=");
            }
        }

	/// <summary>
	/// Together with DefaultMonthValue and DefaultDayValue, this gives a default date of year 1900,
	/// month 1, day 1.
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
                return StringHelper.DecodeBase64Text("JwB7ADAAfQB7ADEAfQB7ADIAfQAnAA==");
            }
        }

	public string StartCastText
	{
            get
            {
                return StringHelper.DecodeBase64Text("YwBhAHMAdAAoAA==");
            }
        }

	public string EndCastText
	{
            get
            {
                return StringHelper.DecodeBase64Text("");
            }
        }

	public string StartCastNumber
	{
            get
            {
                return StringHelper.DecodeBase64Text("YwBhAHMAdAAoAA==");
            }
        }

	public string EndCastNumber
	{
            get
            {
                return StringHelper.DecodeBase64Text("");
            }
        }

	public string BooleanTrueValue
	{
            get
            {
                return StringHelper.DecodeBase64Text("MQA=");
            }
        }

	public string BooleanFalseValue
	{
            get
            {
                return StringHelper.DecodeBase64Text("MAA=");
            }
        }

	public string OrderAscending
	{
            get
            {
                return StringHelper.DecodeBase64Text("QQBTAEMA");
            }
        }

	public string OrderDescending
	{
            get
            {
                return StringHelper.DecodeBase64Text("RABFAFMAQwA=");
            }
        }

	public AutoNumberReturnType AutoNumberReturnType
	{
            get
            {
                return AutoNumberReturnType.Return;
            }
        }

	/// <summary>
	/// Appends the parts in a fixed order: the opening text, the optional limit, distinct, the
	/// columns, counts, the four aggregates, then table, join, condition, grouping and ordering;
	/// reordering these calls changes the statement's structure.
	/// </summary>
	public string GetSelectCommand(Query query)
	{
		StringBuilder stringBuilder = new StringBuilder(StringHelper.DecodeBase64Text("cwBlAGwAZQBjAHQAIAA="));
		// A Limit of zero or less adds nothing, so the query has no row cap.
		if (query.Limit > 0)
		{
			stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("dABvAHAAIAB7ADAAfQAgAA=="),query.Limit));
		}
		if (query.IsDistinct)
		{
			stringBuilder.Append(StringHelper.DecodeBase64Text("ZABpAHMAdABpAG4AYwB0ACAA"));
		}
		// When there are no query items, a single fixed text stands in for the column list instead
		// of any columns.
		if (query.QueryItems.Count == 0)
		{
			stringBuilder.Append(StringHelper.DecodeBase64Text("KgA="));
		}
		else
		{
			foreach (var item in query.QueryItems)
			{
				stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("ewAwAH0ALgB7ADEAfQA="),item.Table, item.Field));
				// The alias text is added only when Alias differs from Field by ordinal
				// comparison, so an alias equal to the field name adds nothing.
				if (item.Field != item.Alias)
				{
					stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("IABhAHMAIAB7ADAAfQA="),item.Alias));
				}
				stringBuilder.Append(StringHelper.DecodeBase64Text("LAAgAA=="));
			}
			// Each item ends with a separator; removing the last two characters drops the one
			// after the final item, so with two items only the separator between them is left.
			stringBuilder.Remove(stringBuilder.Length - 2, 2);
		}
		// The leading separator joins the count entries to the columns before them, even when the
		// fixed text stood in for the columns.
		if (query.CountItems.Count > 0)
		{
			stringBuilder.Append(StringHelper.DecodeBase64Text("LAAgAA=="));
			foreach (var countItem in query.CountItems)
			{
				stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("YwBvAHUAbgB0ACgAKgApACAAYQBzACAAewAwAH0ALAAgAA=="),countItem));
			}
			stringBuilder.Remove(stringBuilder.Length - 2, 2);
		}
		// Called in this order: SumItems, LargestItems, AverageItems, SmallestItems; each call
		// adds nothing when its list is empty.
		AppendAggregates(stringBuilder, query.SumItems, StringHelper.DecodeBase64Text("cwB1AG0A"));
		AppendAggregates(stringBuilder, query.LargestItems, StringHelper.DecodeBase64Text("bQBhAHgA"));
		AppendAggregates(stringBuilder, query.AverageItems, StringHelper.DecodeBase64Text("YQB2AGcA"));
		AppendAggregates(stringBuilder, query.SmallestItems, StringHelper.DecodeBase64Text("bQBpAG4A"));
		stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("IABmAHIAbwBtACAAewAwAH0AIAA="),query.TableName));
		// The join condition is appended unconditionally, with no check on its value.
		stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("ewAwAH0AIAA="),query.JoinCondition));
		if (query.Condition.ToString() != null)
			{
			stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("dwBoAGUAcgBlACAAewAwAH0AIAA="),query.Condition.ToString()));
		}
		// Group items follow the same pattern as the column list: trim the trailing two
		// characters, then append a final text before ordering.
		if (query.GroupItems.Count > 0)
		{
			stringBuilder.Append(StringHelper.DecodeBase64Text("ZwByAG8AdQBwACAAYgB5ACAA"));
			foreach (var groupItem in query.GroupItems)
			{
				stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("ewAwAH0ALAAgAA=="),groupItem));
			}
			stringBuilder.Remove(stringBuilder.Length - 2, 2);
			stringBuilder.Append(StringHelper.DecodeBase64Text("IAA="));
		}
		if (query.Order.ToString() != null)
			{
			stringBuilder.Append(string.Format(StringHelper.DecodeBase64Text("bwByAGQAZQByACAAYgB5ACAAewAwAH0A"),query.Order.ToString()));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Each item fills four placeholders with function, Table, Field and Alias; the list gets one
	/// leading separator, and its trailing two characters are trimmed.
	/// </summary>
	private void AppendAggregates(StringBuilder builder, System.Collections.Generic.List<QueryItem> items, string function)
	{
		if (items.Count > 0)
		{
			builder.Append(StringHelper.DecodeBase64Text("LAAgAA=="));
			foreach (QueryItem item in items)
			{
				builder.Append(string.Format(StringHelper.DecodeBase64Text("ewAwAH0AKAB7ADEAfQAuAHsAMgB9ACkAIABhAHMAIAB7ADMAfQAsACAA"), function, item.Table, item.Field, item.Alias));
			}
			builder.Remove(builder.Length - 2, 2);
		}
	}

	/// <summary>
	/// Returns the same decoded text on every call.
	/// </summary>
	public string GetAutoNumberCommand(string autoNumberFieldName)
	{
		return StringHelper.DecodeBase64Text("OwAgAHMAZQBsAGUAYwB0ACAAcwBjAG8AcABlAF8AaQBkAGUAbgB0AGkAdAB5ACgAKQA=");
	}
}
}
