/*
 * Sort direction, numbered from 1, so a default zero value is neither direction.
 */
namespace EntityORM.Core
{
    public enum OrderType
    {
        Ascendente = 1,
        Descendente
    }
}
