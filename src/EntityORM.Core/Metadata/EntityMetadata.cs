/*
 * Describes one entity type's mapping: its table name, a distinct flag, and three lists of
 * FieldMapping objects for all columns, primary keys and validated columns. The getters return the
 * stored list instances themselves, so a caller that changes a returned list changes this object.
 */
using System.Collections.Generic;
using Mapping;

namespace Metadata
{
    internal class EntityMetadata
    {
        private bool isDistinct;
        private string tableName;
        private List<FieldMapping> columns;
        /// <summary>
        /// OnLazyLoading builds its lookup condition from primary key mappings, one comparison per
        /// key.
        /// </summary>
        private List<FieldMapping> primaryKeys;
        /// <summary>
        /// Stores FieldMapping objects that go through validation, each holding its own rule.
        /// </summary>
        private List<FieldMapping> validatedColumns;

        public bool GetIsDistinct()
        {
            return isDistinct;
        }

        public void SetIsDistinct(bool value)
        {
            isDistinct = value;
        }

        public string GetTableName()
        {
            return tableName;
        }

        public void SetTableName(string value)
        {
            tableName = value;
        }

        public List<FieldMapping> GetColumns()
        {
            return columns;
        }

        public void SetColumns(List<FieldMapping> value)
        {
            columns = value;
        }

        public List<FieldMapping> GetPrimaryKeys()
        {
            return primaryKeys;
        }

        public void SetPrimaryKeys(List<FieldMapping> value)
        {
            primaryKeys = value;
        }

        public List<FieldMapping> GetValidatedColumns()
        {
            return validatedColumns;
        }

        public void SetValidatedColumns(List<FieldMapping> value)
        {
            validatedColumns = value;
        }
    }
}
