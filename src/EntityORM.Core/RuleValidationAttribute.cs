using System;

namespace EntityORM.Core
{
    /// <summary>
    /// Used to validate a property by an <see cref="IRuleValidation"/> type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RuleValidationAttribute : Attribute
    {
        /// <summary>
        /// The type is stored as given. Nothing here checks that it is non-null or implements
        /// IRuleValidation, and the public setter can replace it later.
        /// </summary>
        private Type ruleValidationType;

        /// <summary>
        /// The type implementing <see cref="IRuleValidation"/> that validates the property.
        /// </summary>
        public Type RuleValidationType
        {
            get { return ruleValidationType; }
            set { ruleValidationType = value; }
        }

        /// <summary>
        ///  Constructor for RuleValidationAttribute.
        /// </summary>
        /// <param name="ruleValidationType">The type implementing <see cref="IRuleValidation"/>.</param>
        public RuleValidationAttribute(Type ruleValidationType)
        {
            this.RuleValidationType = ruleValidationType;
        }
    }
}
