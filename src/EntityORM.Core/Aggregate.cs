/*
 * Names the aggregate operations a column mapping can carry through ReadAggregate.
 */
namespace EntityORM.Core
{
    public enum Aggregate
    {
        Count,
        Sum,
        Largest,
        Average,
        Smallest
    }
}
