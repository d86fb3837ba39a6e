/*
 * Column data kinds that BuildColumn picks by exact CLR property type.
 */
namespace FieldKinds
{
    internal enum FieldKind
    {
        Text,
        Integer,
        Long,
        Decimal,
        DateTime,
        Boolean,
        Binary
    }
}
