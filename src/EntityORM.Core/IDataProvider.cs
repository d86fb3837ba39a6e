/*
 * Describes a database backend. It exposes the Connection, Command and Parameter types as Type
 * objects rather than instances, plus default numeric, boolean and date-part values, an object
 * delimiter, a date format, cast and ordering texts, and boolean literals. It also reports how
 * auto-numbers come back. GetSelectCommand turns a Query into command text, and
 * GetAutoNumberCommand builds text for a named auto-number field.
 */
using System;

namespace EntityORM.Core
{
    public interface IDataProvider
    {
        Type Connection { get; }
        Type Command { get; }
        Type Parameter { get; }
        string DefaultNumericValue { get; }
        string DefaultBooleanValue { get; }
        int DefaultYearValue { get; }
        int DefaultMonthValue { get; }
        int DefaultDayValue { get; }
        string ObjectDelimiter { get; }
        string DateFormat { get; }
        string StartCastText { get; }
        string EndCastText { get; }
        string StartCastNumber { get; }
        string EndCastNumber { get; }
        string BooleanTrueValue { get; }
        string BooleanFalseValue { get; }
        string OrderAscending { get; }
        string OrderDescending { get; }
        AutoNumberReturnType AutoNumberReturnType { get; }

        string GetSelectCommand(Query query);
        string GetAutoNumberCommand(string autoNumberFieldName);
    }
}
