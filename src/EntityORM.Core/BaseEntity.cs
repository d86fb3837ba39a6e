using System.Data;
using System.Collections.Generic;
using ProxyContracts;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to create a base entity that other entities can inherit.
    /// </summary>
    /// <typeparam name="EntityType">A generic type.</typeparam>
    public partial class BaseEntity<EntityType> : IEntityProxy
    {
        private EntityState entityState;

        /// <summary>
        /// Gets or sets an object representing <see cref="EntityState"/> type indicating the state of entity.
        /// </summary>
        [NotExists]
        public EntityState EntityState
        {
            get
            {
                return entityState;
            }
            set
            {
                // Deleting an Added entity makes it Detached instead and drops its recorded
                // changes. Every other transition is stored as given. ChangedProperties must be
                // set before that transition.
                if (entityState == EntityState.Added && value == EntityState.Deleted)
                {
                    entityState = EntityState.Detached; // Detach...

                    ChangedProperties.Clear(); // clear previous changes.
                }
                else
                {
                    entityState = value; // assign new state.
                }
            }
        }

        private List<ChangedProperty> changedProperties;

        /// <summary>
        /// Gets or sets a collection of <see cref="ChangedProperty"/> type holding all changed properties in an entity.
        /// </summary>
        [NotExists]
        public List<ChangedProperty> ChangedProperties
        {
            get
            {
                return changedProperties;
            }
            set
            {
                changedProperties = value;
            }
        }

        /// <summary>
        /// Names still to load on first read. OnLazyLoading removes each name as it loads it. New
        /// and NewDetached fill this list.
        /// </summary>
        private List<string> pendingLazyLoadingProperties;
        
        /// <summary>
        /// Gets or sets a collection of <see cref="string"/> type expressions representing properties that need to be loaded lazly.
        /// </summary>
        [NotExists]
        public List<string> PendingLazyLoadingProperties
        {
            get
            {
                return pendingLazyLoadingProperties;
            }
            set
            {
                pendingLazyLoadingProperties = value;
            }
        }
    }
}
