/*
 * Builds mapping metadata for each entity type by reflecting over class and property attributes,
 * and caches it in one static dictionary keyed by the type's full name. Every public getter first
 * calls EnsureLoaded. On first use for a type, that method records the distinct flag and table
 * name and stores the entry. It then builds the column mappings and derives the primary-key and
 * validated-column lists from them. If any step of that build throws, the entry is removed and the
 * exception propagates. A column whose property holds another entity, or a list of entities,
 * recursively loads that type and searches it for the matching relation attribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EntityORM.Core;
using CacheModel;
using DaoReflection;
using FieldKinds;
using Mapping;
using Metadata;
using ProxyContracts;
using RelationModel;

namespace MetadataCache
{
    /// <summary>
    /// All members are static. The instance constructor creates an object that carries no state of
    /// its own.
    /// </summary>
    internal class EntityMetadataCache
    {
        /// <summary>
        /// Keyed by Type.FullName, so two types with the same full name share one entry. The proxy
        /// types from EntityProxyFactory are defined under their entity's full name, so a proxy and
        /// its entity resolve to the same entry. Entries are removed only when a load fails.
        /// </summary>
        private static Dictionary<string, CacheEntry> entries;
        public EntityMetadataCache()
        {
        }

        static EntityMetadataCache()
        {
            entries = new Dictionary<string, CacheEntry>();
        }

        /// <summary>
        /// This is the pattern every getter follows. EnsureLoaded either adds the key or throws, so
        /// the indexer that follows finds the entry. A first call can therefore surface any
        /// exception raised while building columns or relations.
        /// </summary>
        public static DaoInvoker GetDao(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetDao();
        }

        public static bool IsDistinct(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetTable().GetIsDistinct();
        }

        public static string GetTableName(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetTable().GetTableName();
        }

        public static List<FieldMapping> GetColumns(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetTable().GetColumns();
        }

        /// <summary>
        /// Compares with ToUpper on both sides, so "customerid" finds a column whose property is
        /// "CustomerId". The first match in column order wins, and null comes back when nothing
        /// matches. A null propertyName throws NullReferenceException.
        /// </summary>
        public static FieldMapping FindColumn(Type type, string propertyName)
        {
            FieldMapping found = null;
            foreach (FieldMapping column in (GetColumns(type)))
            {
                if (column.GetPropertyName().ToUpper() == propertyName.ToUpper())
                {
                    found = column;
                    break;
                }
            }
            return found;
        }

        public static List<FieldMapping> GetPrimaryKeys(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetTable().GetPrimaryKeys();
        }

        public static List<FieldMapping> GetValidatedColumns(Type type)
        {
            EnsureLoaded(type);
            return entries[type.FullName].GetTable().GetValidatedColumns();
        }

        /// <summary>
        /// Rescans the column list on every call and returns at the first lazy-loading column. A
        /// type with no columns gives false.
        /// </summary>
        public static bool HasLazyColumns(Type type)
        {
            foreach (FieldMapping column in (GetColumns(type)))
            {
                if (column.GetIsLazyLoading())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A column counts only when it carried an Aggregate attribute, because ReadAggregate
        /// returns null otherwise.
        /// </summary>
        public static bool HasAggregateColumns(Type type)
        {
            foreach (FieldMapping column in (GetColumns(type)))
            {
                if (column.GetAggregate().HasValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing once the type's key exists. This also covers a load that is still in
        /// progress higher up the call stack.
        /// </summary>
        private static void EnsureLoaded(Type type)
        {
            EntityMetadata metadata;
            if (!entries.ContainsKey(type.FullName))
            {
                metadata = new EntityMetadata();
                // The attribute is looked up with inherit true, so marking a base class as
                // distinct also marks its subclasses.
                metadata.SetIsDistinct(TypeHasAttribute(type, typeof(DistinctAttribute)));
                metadata.SetTableName(GetMappedName(type));
                // The entry is added before columns are built. With a cycle, such as A holding a B
                // property while B holds an A property, the recursive EnsureLoaded for A then
                // finds the key and returns instead of looping. Until SetColumns runs, the entry's
                // column lists hold whatever a new EntityMetadata starts with.
                entries.Add(type.FullName, new CacheEntry(new DaoInvoker(type), metadata));
                try
                {
                    // Primary keys and validated columns are filtered from the built columns, so
                    // both must follow SetColumns.
                    metadata.SetColumns(BuildColumns(type));
                    metadata.SetPrimaryKeys(SelectPrimaryKeys(metadata.GetColumns()));
                    metadata.SetValidatedColumns(SelectValidatedFields(metadata.GetColumns()));
                }
                catch
                {
                    // Removing only this type's entry leaves any related types that loaded
                    // successfully during the build cached.
                    entries.Remove(type.FullName); // Keep no entry whose columns could not be built.
                    throw;
                }
            }
        }

        private static bool TypeHasAttribute(Type type, Type attributeType)
        {
            return type.IsDefined(attributeType, true);
        }

        /// <summary>
        /// Uses the MapTo attribute's Value when present and otherwise the short type name, not the
        /// namespace-qualified one. For example, an unmarked class Shop.Order maps to "Order".
        /// </summary>
        private static string GetMappedName(Type type)
        {
            if (TypeHasAttribute(type, typeof(MapToAttribute)))
            {
                return ((MapToAttribute)type.GetCustomAttributes(typeof(MapToAttribute), true)[0]).Value;
            }
            return type.Name;
        }

        /// <summary>
        /// Keeps column order and returns an empty list, not null, when no column is a primary key.
        /// A composite key yields several entries.
        /// </summary>
        private static List<FieldMapping> SelectPrimaryKeys(List<FieldMapping> columns)
        {
            List<FieldMapping> selected = new List<FieldMapping>();
            foreach (FieldMapping column in columns)
            {
                if (column.GetIsPrimaryKey())
                {
                    selected.Add(column);
                }
            }
            return selected;
        }

        /// <summary>
        /// Selects the columns whose CreateRuleValidation call produced an instance.
        /// </summary>
        private static List<FieldMapping> SelectValidatedFields(List<FieldMapping> columns)
        {
            List<FieldMapping> selected = new List<FieldMapping>();
            foreach (FieldMapping column in columns)
            {
                if (column.GetValidationRule() != null)
                {
                    selected.Add(column);
                }
            }
            return selected;
        }

        /// <summary>
        /// Reads a property, named by the decoded string, off the attribute through reflection and
        /// unboxes its value to Aggregate. If the attribute type lacks that property, GetProperty
        /// yields null and the call throws NullReferenceException. Null means that no attribute is
        /// present.
        /// </summary>
        private static Nullable<Aggregate> ReadAggregate(PropertyInfo property)
        {
            if (PropertyHasAttribute(property, typeof(AggregateAttribute)))
            {
                object attribute = property.GetCustomAttributes(typeof(AggregateAttribute), true)[0];
                return new Nullable<Aggregate>((Aggregate)attribute.GetType().GetProperty(TextHelpers.DecodeBase64("QQBnAGcAcgBlAGcAYQB0AGUA")).GetValue(attribute, null));
            }
            return null;
        }

        /// <summary>
        /// Returns the attribute's value as an object without conversion. A null result therefore
        /// stands both for a missing attribute and for an attribute whose value is null.
        /// </summary>
        private static object ReadDefaultValue(PropertyInfo property)
        {
            if (PropertyHasAttribute(property, typeof(DefaultValueAttribute)))
            {
                object attribute = property.GetCustomAttributes(typeof(DefaultValueAttribute), true)[0];
                return attribute.GetType().GetProperty(TextHelpers.DecodeBase64("VgBhAGwAdQBlAA==")).GetValue(attribute, null);
            }
            return null;
        }

        /// <summary>
        /// Reads a Type from the attribute and instantiates it with its parameterless constructor.
        /// If that value is not a Type, the as cast gives null and Activator throws. If the new
        /// object does not implement IRuleValidation, the result is null, and the column is treated
        /// as having no rule.
        /// </summary>
        private static IRuleValidation CreateRuleValidation(PropertyInfo property)
        {
            if (PropertyHasAttribute(property, typeof(RuleValidationAttribute)))
            {
                object attribute = property.GetCustomAttributes(typeof(RuleValidationAttribute), true)[0];
                return Activator.CreateInstance(attribute.GetType().GetProperty(TextHelpers.DecodeBase64("UgB1AGwAZQBWAGEAbABpAGQAYQB0AGkAbwBuAFQAeQBwAGUA")).GetValue(attribute, null) as Type) as IRuleValidation;
            }
            return null;
        }

        private static bool PropertyHasAttribute(PropertyInfo property, Type attributeType)
        {
            return property.IsDefined(attributeType, true);
        }

        /// <summary>
        /// Returns the attribute's value, or defaultValue, as a string. For example, BuildColumn
        /// passes 0 for Size, so a property without the attribute yields "0" and then int.Parse
        /// gives 0. A non-numeric value makes int.Parse throw FormatException, and a null value
        /// throws on ToString.
        /// </summary>
        private static string ReadAttributeValue(PropertyInfo property, Type attributeType, object defaultValue)
        {
            if (PropertyHasAttribute(property, attributeType))
            {
                object attribute = property.GetCustomAttributes(attributeType, true)[0];
                return attribute.GetType().GetProperty(TextHelpers.DecodeBase64("VgBhAGwAdQBlAA==")).GetValue(attribute, null).ToString();
            }
            return defaultValue.ToString();
        }

        /// <summary>
        /// Builds a column for every public property that reflection returns, in reflection order,
        /// which .NET does not guarantee. Because BuildColumn throws on unsupported types, one
        /// unmappable property fails the whole type.
        /// </summary>
        private static List<FieldMapping> BuildColumns(Type type)
        {
            List<FieldMapping> columns = new List<FieldMapping>();
            foreach (PropertyInfo property in type.GetProperties())
            {
                // Skips the three properties whose names come from the decoded strings, so they
                // never become columns.
                if (property.Name != TextHelpers.DecodeBase64("RQBuAHQAaQB0AHkAUwB0AGEAdABlAA==")
                    && property.Name != TextHelpers.DecodeBase64("QwBoAGEAbgBnAGUAZABQAHIAbwBwAGUAcgB0AGkAZQBzAA==")
                    && property.Name != TextHelpers.DecodeBase64("UABlAG4AZABpAG4AZwBMAGEAegB5AEwAbwBhAGQAaQBuAGcAUAByAG8AcABlAHIAdABpAGUAcwA="))
                {
                    columns.Add(BuildColumn(type, property));
                }
            }
            return columns;
        }

        /// <summary>
        /// Matches the property name case-insensitively with ToLower and builds a fresh column
        /// rather than reading the cache. It returns null when no property matches.
        /// </summary>
        private static FieldMapping BuildColumnByName(Type type, string propertyName)
        {
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.Name.ToLower() == propertyName.ToLower())
                {
                    return BuildColumn(type, property);
                }
            }
            return null;
        }

        /// <summary>
        /// Every attribute-driven field is filled before the data type is chosen. A missing
        /// attribute leaves the flag false, the text at its default, or the value null.
        /// </summary>
        private static FieldMapping BuildColumn(Type type, PropertyInfo property)
        {
            FieldMapping column = new FieldMapping();
            column.SetTargetProperty(property);
            column.SetPropertyName(property.Name);
            // Without FromTable, the column's table is the owning type's mapped name, such as
            // "Order" for an unmarked Order class.
            column.SetTableName(ReadAttributeValue(property, typeof(FromTableAttribute), GetMappedName(type)));
            column.SetAliasName(ReadAttributeValue(property, typeof(MapToAttribute), property.Name));
            column.SetSize(int.Parse(ReadAttributeValue(property, typeof(SizeAttribute), 0)));
            column.SetDecimals(int.Parse(ReadAttributeValue(property, typeof(DecimalAttribute), 0)));
            column.SetIsLazyLoading(PropertyHasAttribute(property, typeof(LazyLoadingAttribute)));
            column.SetIsPrimaryKey(PropertyHasAttribute(property, typeof(PrimaryKeyAttribute)));
            column.SetIsAutoNumber(PropertyHasAttribute(property, typeof(AutoNumberAttribute)));
            column.SetIsGuid(PropertyHasAttribute(property, typeof(GuidAttribute)));
            column.SetIsGroup(PropertyHasAttribute(property, typeof(GroupAttribute)));
            column.SetAggregate(ReadAggregate(property));
            column.SetIsNotExists(PropertyHasAttribute(property, typeof(NotExistsAttribute)));
            column.SetIsNullAsZero(PropertyHasAttribute(property, typeof(NullAsZeroAttribute)));
            column.SetDefaultValue(ReadDefaultValue(property));
            column.SetValidationRule(CreateRuleValidation(property));
            // A NotExists column gets no data kind and no relation, so its property may have any
            // type without triggering the unsupported-type error.
            if (!column.GetIsNotExists())
            {
                // Matching is by exact type, so int?, an enum or a short does not match here. It
                // falls through to the entity checks and, failing those, to the unsupported-type
                // exception.
                if (property.PropertyType == typeof(string))
                {
                    column.SetDataType(FieldKind.Text);
                }
                else
                {
                    if (property.PropertyType == typeof(int))
                    {
                        column.SetDataType(FieldKind.Integer);
                    }
                    else
                    {
                        if (property.PropertyType == typeof(long))
                        {
                            column.SetDataType(FieldKind.Long);
                        }
                        else
                        {
                            if (property.PropertyType == typeof(decimal))
                            {
                                column.SetDataType(FieldKind.Decimal);
                            }
                            else
                            {
                                if (property.PropertyType == typeof(DateTime))
                                {
                                    column.SetDataType(FieldKind.DateTime);
                                }
                                else
                                {
                                    if (property.PropertyType == typeof(bool))
                                    {
                                        column.SetDataType(FieldKind.Boolean);
                                    }
                                    else
                                    {
                                        if (property.PropertyType == typeof(byte[]))
                                        {
                                            column.SetDataType(FieldKind.Binary);
                                        }
                                        else
                                        {
                                            if (IsEntityReference(property))
                                            {
                                                // The related type is loaded before its relation is
                                                // searched, so its own metadata is cached first. If
                                                // that load throws, the exception propagates and
                                                // this type's entry is removed too.
                                                EnsureLoaded(property.PropertyType);
                                                column.SetRelation(FindRelation(false, type, property.PropertyType));
                                                if (column.GetRelation() == null)
                                                {
                                                    // Raised when the related type has no property whose
                                                    // relation attribute names this owner type. The
                                                    // message is formatted with the property, owner,
                                                    // related type and RelationMapping names.
                                                    throw new Exception(string.Format(TextHelpers.DecodeBase64("UAByAG8AcABlAHIAdAB5ACAAewAwAH0AIABpAG4AIAB0AGgAZQAgAGUAbgB0AGkAdAB5ACAAdAB5AHAAZQAgAHsAMQB9ACAAaABhAHYAZQAgAGEAIAByAGUAbABhAHQAaQBvAG4AIABvAG4AZQAtAHQAbwAtAG8AbgBlACAAdABvACAAZQBuAHQAaQB0AHkAIAB0AHkAcABlACAAewAyAH0AIABiAHUAdAAgAHQAaABlACAAewAzAH0AIABhAHQAdAByAGkAYgB1AHQAZQAgAGkAcwAgAG4AbwB0ACAAZgBvAHUAbgBkACAAaQBuACAAdABoAGUAIAB7ADIAfQAgAGUAbgB0AGkAdAB5ACAAdAB5AHAAZQAgACEA"), new object[] { property.Name, type.Name, property.PropertyType.Name, typeof(RelationMapping).Name }));
                                                }
                                            }
                                            else
                                            {
                                                // Checked after the exact-type branches, so byte[]
                                                // (which also implements IList) was already taken as
                                                // Binary.
                                                if (IsEntityCollection(property))
                                                {
                                                    // The element type comes from the first generic
                                                    // argument. A non-generic list type has none, so [0]
                                                    // throws IndexOutOfRangeException.
                                                    EnsureLoaded(property.PropertyType.GetGenericArguments()[0]);
                                                    column.SetRelation(FindRelation(true, type, property.PropertyType.GetGenericArguments()[0]));
                                                    if (column.GetRelation() == null)
                                                    {
                                                        throw new Exception(string.Format(TextHelpers.DecodeBase64("UAByAG8AcABlAHIAdAB5ACAAewAwAH0AIABpAG4AIAB0AGgAZQAgAGUAbgB0AGkAdAB5ACAAdAB5AHAAZQAgAHsAMQB9ACAAaABhAHYAZQAgAGEAIAByAGUAbABhAHQAaQBvAG4AIABvAG4AZQAtAHQAbwAtAG0AYQBuAHkAIAB0AG8AIABlAG4AdABpAHQAeQAgAHQAeQBwAGUAIAB7ADIAfQAgAGIAdQB0ACAAdABoAGUAIAB7ADMAfQAgAGEAdAB0AHIAaQBiAHUAdABlACAAaQBzACAAbgBvAHQAIABmAG8AdQBuAGQAIABpAG4AIAB0AGgAZQAgAHsAMgB9ACAAZQBuAHQAaQB0AHkAIAB0AHkAcABlACAAIQA="), new object[] { property.Name, type.Name, property.PropertyType.GetGenericArguments()[0].Name, typeof(RelationMapping).Name }));
                                                    }
                                                }
                                                else
                                                {
                                                    // Reached for any property that is neither a listed
                                                    // scalar type, an entity reference nor a list. The
                                                    // message carries the property type's name.
                                                    throw new Exception(string.Format(TextHelpers.DecodeBase64("UAByAG8AcABlAHIAdAB5ACAAdAB5AHAAZQAgACIAewAwAH0AIgAgAG4AbwB0ACAAcwB1AHAAcABvAHIAdABlAGQALgA="), property.PropertyType.Name));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return column;
        }

        /// <summary>
        /// True only when the property type's base class implements exactly one interface, and that
        /// interface is IEntityProxy. GetInterfaces includes inherited interfaces. For example,
        /// Customer : EntityBase, where EntityBase implements only IEntityProxy, qualifies. If
        /// EntityBase also implements INotifyPropertyChanged, the count is 2 and the property is
        /// not a reference.
        /// </summary>
        private static bool IsEntityReference(PropertyInfo property)
        {
            if (property.PropertyType.BaseType == null) // An interface or object has no base type to look at.
            {
                return false;
            }
            Type[] interfaces = property.PropertyType.BaseType.GetInterfaces();
            return interfaces.Length == 1 && interfaces[0] == typeof(IEntityProxy);
        }

        /// <summary>
        /// GetInterface looks up the simple name "IList", which matches the non-generic
        /// System.Collections.IList. A type that implements only IList&lt;T&gt;, whose name is
        /// "IList`1", is not a collection here.
        /// </summary>
        private static bool IsEntityCollection(PropertyInfo property)
        {
            return (property.PropertyType.GetInterface(typeof(System.Collections.IList).Name) != null);
        }

        /// <summary>
        /// Scans the related type's public properties, and the first RelationAttribute whose
        /// EntityType has the owner's full name wins. The result is null when none matches.
        /// isOneToMany is false for a single reference and true for a list.
        /// </summary>
        private static RelationMapping FindRelation(bool isOneToMany, Type ownerType, Type relatedType)
        {
            foreach (PropertyInfo relatedProperty in relatedType.GetProperties())
            {
                if (relatedProperty.IsDefined(typeof(RelationAttribute), true))
                {
                    RelationAttribute relation = (RelationAttribute)relatedProperty.GetCustomAttributes(typeof(RelationAttribute), true)[0];
                    if (relation.EntityType.FullName == ownerType.FullName)
                    {
                        // The owner-side column is looked up by the attribute's Property name and
                        // is null if no such property exists. Both columns are built fresh, not
                        // taken from the cache.
                        return new RelationMapping(isOneToMany, relatedType, BuildColumnByName(ownerType, relation.Property), BuildColumn(relatedType, relatedProperty));
                    }
                }
            }
            return null;
        }
    }
}
