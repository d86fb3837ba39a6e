/*
 * Holds the mapping of one entity property to a database column and moves values between entity
 * objects and that property by reflection. BaseDAO and BaseEntity get instances from
 * EntityMetadataCache lookups. They read the alias, data kind and flags to build expressions,
 * parameters and null defaults. They call ReadValue and WriteValue to get and set property values.
 * The setters only store values, so the target property must be set before ReadValue or WriteValue
 * is called, or those calls throw NullReferenceException.
 */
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
        private string tableName;
        private string propertyName;
        private string aliasName;
        private FieldKind dataType;
        private int size;
        private int decimals;
        /// <summary>
        /// Null for a plain column; HasRelation tests it, and a non-null value makes WriteValue
        /// skip type conversion.
        /// </summary>
        private RelationMapping relation;
        /// <summary>
        /// setLazyLoadingProperties adds the property name to the pending list when this is true,
        /// and OnLazyLoading loads only properties with this flag.
        /// </summary>
        private bool isLazyLoading;
        private bool isPrimaryKey;
        private bool isAutoNumber;
        private bool isGuid;
        private bool isGroup;
        /// <summary>
        /// Null means no aggregate is applied to the column.
        /// </summary>
        private Nullable<Aggregate> aggregate;
        private bool isNotExists;
        private bool isNullAsZero;
        /// <summary>
        /// New writes this through WriteValue when it is non-null and the field has no relation.
        /// </summary>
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

        public string GetTableName()
        {
            return tableName;
        }

        public void SetTableName(string value)
        {
            tableName = value;
        }

        public string GetPropertyName()
        {
            return propertyName;
        }

        public void SetPropertyName(string value)
        {
            propertyName = value;
        }

        /// <summary>
        /// Used as the reader column name in GetTypedValue when mapAlias is false, as the parameter
        /// name in getParameter, and as the delimited name that replaces the property name in
        /// GetFixedExpression.
        /// </summary>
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

        public int GetSize()
        {
            return size;
        }

        public void SetSize(int value)
        {
            size = value;
        }

        public int GetDecimals()
        {
            return decimals;
        }

        public void SetDecimals(int value)
        {
            decimals = value;
        }

        public RelationMapping GetRelation()
        {
            return relation;
        }

        public void SetRelation(RelationMapping value)
        {
            relation = value;
        }

        public bool GetIsLazyLoading()
        {
            return isLazyLoading;
        }

        public void SetIsLazyLoading(bool value)
        {
            isLazyLoading = value;
        }

        public bool GetIsPrimaryKey()
        {
            return isPrimaryKey;
        }

        public void SetIsPrimaryKey(bool value)
        {
            isPrimaryKey = value;
        }

        public bool GetIsAutoNumber()
        {
            return isAutoNumber;
        }

        public void SetIsAutoNumber(bool value)
        {
            isAutoNumber = value;
        }

        public bool GetIsGuid()
        {
            return isGuid;
        }

        public void SetIsGuid(bool value)
        {
            isGuid = value;
        }

        public bool HasRelation()
        {
            return GetRelation() != null;
        }

        public bool GetIsGroup()
        {
            return isGroup;
        }

        public void SetIsGroup(bool value)
        {
            isGroup = value;
        }

        public Nullable<Aggregate> GetAggregate()
        {
            return aggregate;
        }

        public void SetAggregate(Nullable<Aggregate> value)
        {
            aggregate = value;
        }

        public bool GetIsNotExists()
        {
            return isNotExists;
        }

        public void SetIsNotExists(bool value)
        {
            isNotExists = value;
        }

        public bool GetIsNullAsZero()
        {
            return isNullAsZero;
        }

        public void SetIsNullAsZero(bool value)
        {
            isNullAsZero = value;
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

        /// <summary>
        /// Returns the live property value; OnLazyLoading uses it to read primary key values for
        /// its condition.
        /// </summary>
        public object ReadValue(object entity)
        {
            return GetTargetProperty().GetValue(entity, null);
        }

        public void WriteValue(object entity, object value)
        {
            // Related values, such as the EntityList or proxy instances created in New, are
            // assigned as they are, with no conversion.
            if (HasRelation())
            {
                GetTargetProperty().SetValue(entity, value, null);
                return;
            }

            object typedValue = null;

            // Both null and DBNull leave typedValue null, so the property is set to null.
            if (value != null && value != DBNull.Value)
            {
                switch (GetDataType())
                {
                    case FieldKind.Text:
                        typedValue = value.ToString();
                        break;
                    case FieldKind.Integer:
                        // Values are converted by way of their text, so a reader value of 12 as a
                        // decimal becomes "12" and then 12. "12.5" throws FormatException, and
                        // 3000000000 throws OverflowException for an Integer field.
                        typedValue = int.Parse(value.ToString());
                        break;
                    case FieldKind.Long:
                        typedValue = long.Parse(value.ToString());
                        break;
                    case FieldKind.Decimal:
                        // decimal.Parse uses the current culture's number format, so the text must
                        // match that culture's decimal separator.
                        typedValue = decimal.Parse(value.ToString());
                        break;
                    case FieldKind.Boolean:
                        // Compares the text with two decoded strings: a match with the first gives
                        // true, a match with the second gives false.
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
                            // Any other value, such as a bool already read from the reader, is
                            // passed on unchanged.
                            typedValue = value;
                        }
                        break;
                    default:
                        // Kinds without a case, for example DateTime and Binary, keep the reader's
                        // value as it is.
                        typedValue = value;
                        break;
                }
            }

            // PropertyInfo.SetValue throws ArgumentException when typedValue cannot be assigned to
            // the property's type.
            GetTargetProperty().SetValue(entity, typedValue, null);
        }
    }
}
