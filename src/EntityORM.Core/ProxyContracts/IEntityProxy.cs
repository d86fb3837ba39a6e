/*
 * Contract for change tracking, exposing a current EntityState and a list of changed properties.
 * IsEntityReference treats a property type as an entity only when its base class implements this
 * interface and no other.
 */
using System.Collections.Generic;
using EntityORM.Core;

namespace ProxyContracts
{
    internal interface IEntityProxy
    {
        EntityState EntityState
        {
            get;
            set;
        }


        List<ChangedProperty> ChangedProperties
        {
            get;
            set;
        }

    }
}
