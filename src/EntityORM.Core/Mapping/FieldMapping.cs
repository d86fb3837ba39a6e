using System;
using System.Reflection;
using EntityORM.Core;
using FieldKinds;
using RelationModel;

namespace Mapping
{
    internal class FieldMapping
    {
        private PropertyInfo targetProperty;
        private string columnName;
        private string propertyName;
        private string aliasName;
        private FieldKind dataType;
        private int ordinal;
        private int length;
        private RelationMapping aggregateKind;
        private bool isKey;
        private bool isIdentity;
        private bool isReadOnly;
        private bool isNullable;
        private bool isCalculated;
        private Nullable<Aggregate> aggregate;
        private bool isAutoNumber;
        private bool isLoaded;
        private object defaultValue;
        private IRuleValidation validationRule;

        public PropertyInfo GetTargetProperty()
        {
            return targetProperty;
        }

        public void SetTargetProperty(PropertyInfo value)
        {
            targetProperty = value;
        }

        public string GetColumnName()
        {
            return columnName;
        }

        public void SetColumnName(string value)
        {
            columnName = value;
        }

        public string GetPropertyName()
        {
            return propertyName;
        }

        public void SetPropertyName(string value)
        {
            propertyName = value;
        }

        public string GetAliasName()
        {
            return aliasName;
        }

        public void SetAliasName(string value)
        {
            aliasName = value;
        }

        public FieldKind GetDataType()
        {
            return dataType;
        }

        public void SetDataType(FieldKind value)
        {
            dataType = value;
        }

        public int GetOrdinal()
        {
            return ordinal;
        }

        public void SetOrdinal(int value)
        {
            ordinal = value;
        }

        public int GetLength()
        {
            return length;
        }

        public void SetLength(int value)
        {
            length = value;
        }

        public RelationMapping GetAggregateKind()
        {
            return aggregateKind;
        }

        public void SetAggregateKind(RelationMapping value)
        {
            aggregateKind = value;
        }

        public bool GetIsKey()
        {
            return isKey;
        }

        public void SetIsKey(bool value)
        {
            isKey = value;
        }

        public bool GetIsIdentity()
        {
            return isIdentity;
        }

        public void SetIsIdentity(bool value)
        {
            isIdentity = value;
        }

        public bool GetIsReadOnly()
        {
            return isReadOnly;
        }

        public void SetIsReadOnly(bool value)
        {
            isReadOnly = value;
        }

        public bool GetIsNullable()
        {
            return isNullable;
        }

        public void SetIsNullable(bool value)
        {
            isNullable = value;
        }

        public bool IsAggregated()
        {
            return GetAggregateKind() != null;
        }

        public bool GetIsCalculated()
        {
            return isCalculated;
        }

        public void SetIsCalculated(bool value)
        {
            isCalculated = value;
        }

        public Nullable<Aggregate> GetAggregate()
        {
            return aggregate;
        }

        public void SetAggregate(Nullable<Aggregate> value)
        {
            aggregate = value;
        }

        public bool GetIsAutoNumber()
        {
            return isAutoNumber;
        }

        public void SetIsAutoNumber(bool value)
        {
            isAutoNumber = value;
        }

        public bool GetIsLoaded()
        {
            return isLoaded;
        }

        public void SetIsLoaded(bool value)
        {
            isLoaded = value;
        }

        public object GetDefaultValue()
        {
            return defaultValue;
        }

        public void SetDefaultValue(object value)
        {
            defaultValue = value;
        }

        public IRuleValidation GetValidationRule()
        {
            return validationRule;
        }

        public void SetValidationRule(IRuleValidation value)
        {
            validationRule = value;
        }

        public object ReadValue(object entity)
        {
            return GetTargetProperty().GetValue(entity, null);
        }

        public void WriteValue(object entity, object value)
        {
            if (IsAggregated())
            {
                GetTargetProperty().SetValue(entity, value, null);
                return;
            }

            object typedValue = null;

            if (value != null && value != DBNull.Value)
            {
                switch (GetDataType())
                {
                    case FieldKind.Text:
                        typedValue = value.ToString();
                        break;
                    case FieldKind.Integer:
                        typedValue = int.Parse(value.ToString());
                        break;
                    case FieldKind.Long:
                        typedValue = long.Parse(value.ToString());
                        break;
                    case FieldKind.Decimal:
                        typedValue = decimal.Parse(value.ToString());
                        break;
                    case FieldKind.Boolean:
                        if (value.ToString() == TextHelpers.DecodeBase64("MQA="))
                        {
                            typedValue = true;
                        }
                        else if (value.ToString() == TextHelpers.DecodeBase64("MAA="))
                        {
                            typedValue = false;
                        }
                        else
                        {
                            typedValue = value;
                        }
                        break;
                    default:
                        typedValue = value;
                        break;
                }
            }

            GetTargetProperty().SetValue(entity, typedValue, null);
        }
    }
}
