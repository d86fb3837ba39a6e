/*
 * Derives from BaseDAO for an entity type and adds no members.
 */
namespace EntityORM.Core
{
    internal class DAO<EntityType> : BaseDAO<EntityType>
    {
    }
}
