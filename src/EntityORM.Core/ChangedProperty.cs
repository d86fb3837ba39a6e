namespace EntityORM.Core
{
    /// <summary>
    /// Used to keep track of changed properties in <see cref="BaseEntity[EntityType]"/> type.
    /// </summary>
    public class ChangedProperty
    {
        #region Constructors

        /// <summary>
        /// Used to instantiate an empty objcet representing <see cref="ChangedProperty"/> type.
        /// </summary>
        public ChangedProperty() { }

        /// <summary>
        /// Used to instantiate an object representing <see cref="ChangedProperty"/> type.
        /// </summary>
        /// <param name="propertyName">A string expression reprsenting name of the property.</param>
        /// <param name="oldValue">An object representing old value of the property.</param>
        public ChangedProperty(string propertyName, object oldValue)
        {
            // Both values are stored as given, without validation.
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
        }

        #endregion

        /// <summary>
        /// Left null by the parameterless constructor; nothing here checks that it names a real
        /// property.
        /// </summary>
        private string propertyName;

        /// <summary>
        /// Gets or sets a string expression representing changed property name.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
            set
            {
                propertyName = value;
            }
        }

        /// <summary>
        /// Null is a valid old value, so a null here cannot tell a property that was null apart
        /// from one never set.
        /// </summary>
        private object oldValue;

        /// <summary>
        /// Gets or sets an object representing old value of the property.
        /// </summary>
        public object OldValue
        {
            get
            {
                return oldValue;
            }
            set
            {
                oldValue = value;
            }
        }
    }
}
