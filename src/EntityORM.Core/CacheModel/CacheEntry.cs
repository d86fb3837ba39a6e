/*
 * Pairs one DaoInvoker with one EntityMetadata. EntityMetadataCache stores one pair per entity
 * type's full name and reads both parts back. The constructor just routes through the setters, so
 * neither part is checked and either may be replaced later.
 */
using DaoReflection;
using Metadata;

namespace CacheModel
{
    internal class CacheEntry
    {
        private DaoInvoker _dao;
        private EntityMetadata _table;

        public CacheEntry(DaoInvoker dao, EntityMetadata table)
        {
            SetDao(dao);
            SetTable(table);
        }

        public DaoInvoker GetDao()
        {
            return _dao;
        }

        public void SetDao(DaoInvoker dao)
        {
            _dao = dao;
        }

        public EntityMetadata GetTable()
        {
            return _table;
        }

        public void SetTable(EntityMetadata table)
        {
            _table = table;
        }
    }
}
