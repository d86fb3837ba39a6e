using System.Collections.Generic;
using Mapping;

namespace Metadata
{
    internal class EntityMetadata
    {
        private bool isDirty;
        private string tableName;
        private List<FieldMapping> keyFields;
        private List<FieldMapping> dataFields;
        private List<FieldMapping> computedFields;

        public bool GetIsDirty()
        {
            return isDirty;
        }

        public void SetIsDirty(bool value)
        {
            isDirty = value;
        }

        public string GetTableName()
        {
            return tableName;
        }

        public void SetTableName(string value)
        {
            tableName = value;
        }

        public List<FieldMapping> GetKeyFields()
        {
            return keyFields;
        }

        public void SetKeyFields(List<FieldMapping> value)
        {
            keyFields = value;
        }

        public List<FieldMapping> GetDataFields()
        {
            return dataFields;
        }

        public void SetDataFields(List<FieldMapping> value)
        {
            dataFields = value;
        }

        public List<FieldMapping> GetComputedFields()
        {
            return computedFields;
        }

        public void SetComputedFields(List<FieldMapping> value)
        {
            computedFields = value;
        }
    }
}
