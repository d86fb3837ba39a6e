/*
 * States set on entity proxies. Numbering starts at 1, so a default zero value matches no named
 * state.
 */
namespace EntityORM.Core
{
    public enum EntityState
    {
        Detached = 1,
        Unchanged,
        Added,
        Modified,
        Deleted
    }
}
