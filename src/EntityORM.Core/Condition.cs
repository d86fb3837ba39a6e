namespace EntityORM.Core
{
    /// <summary>
    /// Used to hold the where expression of a <see cref="Query"/>, as <see cref="Order"/> holds its order by expression.
    /// </summary>
    public class Condition : Order
    {
        /// <summary>
        /// Used to compare a property of an entity with a value.
        /// </summary>
        /// <param name="propertyName">A string expression representing property name.</param>
        /// <returns>An object whose comparison with a string gives the expression of that comparison.</returns>
        public static ConditionMember Member(string propertyName)
        {
            // The result is meant to be compared with == or != against a string, giving text for
            // Condition.SetExpression.
            return new ConditionMember(propertyName);
        }

#pragma warning disable 660, 661
        /// <summary>
        /// A property of an entity in a where expression.
        /// </summary>
        public class ConditionMember
        {
            private string propertyName;

            internal ConditionMember(string propertyName)
            {
                this.propertyName = propertyName;
            }

            /// <summary>
            /// Gives the expression that the property equals the value.
            /// </summary>
            public static string operator ==(ConditionMember member, string value)
            {
                // Returns a string, not a bool. Single quotes are doubled, so O'Brien becomes
                // 'O''Brien'. A null value gives '' because string.Format writes null as empty.
                return string.Format("${0}$ = '{1}'", member.propertyName, value?.Replace("'", "''"));
            }

            /// <summary>
            /// Gives the expression that the property differs from the value.
            /// </summary>
            public static string operator !=(ConditionMember member, string value)
            {
                // Same quoting as ==, with the <> operator.
                return string.Format("${0}$ <> '{1}'", member.propertyName, value?.Replace("'", "''"));
            }
        }
#pragma warning restore 660, 661
    }
}
