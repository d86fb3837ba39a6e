using System;
using System.Data;
using System.Collections.Generic;
using Mapping;
using MetadataCache;
using ProxyGeneration;

namespace EntityORM.Core
{
    public partial class BaseEntity<EntityType>
    {
        /// <summary>
        /// A static method that creates a new instance of <see cref="BaseEntity{EntityType}"/> type and returns it (Added entity state).
        /// </summary>
        /// <returns>An object representing <see cref="BaseEntity{EntityType}"/> type of generic type <typeparam name="EntityType"/>.</returns>
        static public EntityType New()
        {
            // create an instance of <typeparam name="EntityType"/> with Added state.
            EntityType entity = (EntityType)EntityProxyFactory.CreateProxy(typeof(EntityType), EntityState.Added);

            // iterate through uninitialize entity properties and instantiate them if it's a one-to-many and many to many collection.
            foreach (FieldMapping entityAttributesStructure in EntityMetadataCache.GetColumns(entity.GetType()))
            {
                // Relation properties never receive default values. A one-to-many property gets an
                // empty EntityList of the related type. Any other relation gets a new instance of
                // the related proxy's type, made with its parameterless constructor. The proxy
                // created here only supplies that type.
                if (entityAttributesStructure.HasRelation())
                {
                    // to hold type.
                    Type type = null;

                    // if it is a collection.
                    if (entityAttributesStructure.GetRelation().GetIsOneToMany())
                    {
                        // get a reference to current collection item type.
                        type = typeof(EntityList<>).MakeGenericType(entityAttributesStructure.GetRelation().GetRelatedEntityType());
                    }
                    else
                    {
                        // get type of property.
                        type = EntityProxyFactory.CreateProxy(entityAttributesStructure.GetRelation().GetRelatedEntityType(), EntityState.Added).GetType();
                    }

                    // initialize property with an instance of type.
                    entityAttributesStructure.WriteValue(entity, Activator.CreateInstance(type));
                }
                else
                {
                    // A null default leaves the property as the proxy set it.
                    if (entityAttributesStructure.GetDefaultValue() != null)
                    {
                        entityAttributesStructure.WriteValue(entity, entityAttributesStructure.GetDefaultValue());
                    }
                }
            }

            // Runs after the defaults are written. A new entity is Added, so OnLazyLoading ignores
            // its pending list until the state becomes Unchanged or Modified.
            setLazyLoadingProperties(entity);

            // return entity type.
            return entity;
        }

        /// <summary>
        /// Used to create an instance of <see cref="BaseEntity[EntityType]"/> type with detached state.
        /// </summary>
        /// <returns>An instance of <see cref="BaseEntity[EntityType]"/> type.</returns>
        internal static EntityType NewDetached()
        {
            // create an instance of <typeparam name="EntityType"/>.
            EntityType entity = (EntityType)EntityProxyFactory.CreateProxy(typeof(EntityType), EntityState.Detached);

            // A detached entity gets no defaults and no related instances, only the pending
            // lazy-loading list.
            setLazyLoadingProperties(entity);

            // return entity type.
            return entity;
        }

        /// <summary>
        /// Builds the list of every lazy-loading property and assigns it through reflection, by a
        /// decoded property name, on the runtime type.
        /// </summary>
        private static void setLazyLoadingProperties(EntityType entity)
        {
            List<string> pendingLazyLoadingProperties = new List<string>();

            foreach (FieldMapping memberStructure in EntityMetadataCache.GetColumns(entity.GetType()))
            {
                if (memberStructure.GetIsLazyLoading())
                {
                    pendingLazyLoadingProperties.Add(memberStructure.GetPropertyName());
                }
            }

            entity.GetType().GetProperty(TextHelpers.DecodeBase64("UABlAG4AZABpAG4AZwBMAGEAegB5AEwAbwBhAGQAaQBuAGcAUAByAG8AcABlAHIAdABpAGUAcwA=")).SetValue(entity, pendingLazyLoadingProperties, null);
        }

        /// <summary>
        /// Used to lazy load a property.
        /// </summary>
        /// <param name="propertyName">A string expression representing property name to lazy load.</param>
        public void OnLazyLoading(string propertyName)
        {
            // Only Unchanged or Modified entities load. Added, Deleted and Detached entities keep
            // the property's current value.
            if (this.EntityState == EntityState.Modified || this.EntityState == EntityState.Unchanged) // Check the state of entity.
            {
                if (EntityMetadataCache.FindColumn(typeof(EntityType), propertyName).GetIsLazyLoading() && this.PendingLazyLoadingProperties.Contains(propertyName)) // If the property is marked as lazy load and it is not already loaded.
                {
                    // The name is removed before the query runs, so each property is queried at
                    // most once, even when the read fails or returns no row.
                    this.PendingLazyLoadingProperties.Remove(propertyName);

                    FieldMapping memberStructure = EntityMetadataCache.FindColumn(this.GetType(), propertyName);

                    Condition condition = new Condition();

                    foreach (FieldMapping entityAttributesStructure in EntityMetadataCache.GetPrimaryKeys(this.GetType()))
                    {
                        object value = entityAttributesStructure.ReadValue(this);

                        // A null key is compared as an empty string, for example "$Id$ = ''".
                        if (value == null)
                        {
                            value = String.Empty;
                        }

                        if (condition.GetExpression() != null)
                        {
                            condition.SetExpression(condition.GetExpression() + TextHelpers.DecodeBase64("IABhAG4AZAAgAA=="));
                        }

                        // For Id = 5 this adds "$Id$ = '5'". Multiple keys are joined with the
                        // decoded separator.
                        condition.SetExpression(condition.GetExpression() + (Condition.Member(entityAttributesStructure.GetPropertyName()) == value.ToString()));
                    }

                    condition.SetExpression(BaseDAO<EntityType>.GetFixedExpression(condition.GetExpression()));

                    Query query = new Query(this.GetType(), 1, condition); // Query required properties.

                    query.QueryItems.Add(new QueryItem(memberStructure.GetTableName(), memberStructure.GetAliasName(), memberStructure.GetPropertyName())); // Add the property to query.

                    using (IDataReader dataReader = new DAO<EntityType>().GetDataReader(query))
                    {
                        // Only the first row is used. If there is none, the property keeps its
                        // value and stays removed from the pending list.
                        if (dataReader.Read())
                        {
                            memberStructure.WriteValue(this, BaseDAO<EntityType>.GetTypedValue(dataReader, memberStructure, true)); // Set the value of property.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used to mark a property as dirty.
        /// </summary>
        /// <param name="propertyName">A string expression representing property name to mark as dirty.</param>
        public void OnPropertyChanged(string propertyName)
        {
            // Detached entities are never tracked.
            if (this.EntityState != EntityState.Detached) // Only when the entity type is not detached.
            {
                if (this.EntityState == EntityState.Unchanged)
                {
                    // The first change of an Unchanged entity makes it Modified. Added entities
                    // stay Added and record no changed properties.
                    this.EntityState = EntityState.Modified; // Change status to modified.
                }

                if (this.EntityState == EntityState.Modified)
                {
                    // Only the first change of each property is stored, holding the value read at
                    // that moment. Later changes don't update it.
                    if (!this.ChangedProperties.Exists(x => x.PropertyName == propertyName))
                    {
                        this.ChangedProperties.Add(new ChangedProperty(propertyName, this.GetType().GetProperty(propertyName).GetValue(this, null)));
                    }
                }
            }
        }
    }
}
