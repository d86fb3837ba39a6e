/*
 * Selects whether a join value is cast as text or as a number.
 */
namespace EntityORM.Core
{
    public enum JoinCastType
    {
        Text,
        Number
    }
}
