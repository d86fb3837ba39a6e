/*
 * Keeps the entity type it is constructed with in a private field.
 */
using System;

namespace DaoReflection
{
    internal class DaoInvoker
    {
        private Type entityType;

        public DaoInvoker(Type entityType)
        {
            this.entityType = entityType;
        }
    }
}
