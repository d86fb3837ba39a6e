using System.Collections.Generic;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to hold the related entities of a one-to-many property.
    /// </summary>
    /// <typeparam name="EntityType">A generic type.</typeparam>
    public class EntityList<EntityType> : List<EntityType>
    {
    }
}
