namespace EntityORM.Core
{
    /// <summary>
    /// Used to hold the order by expression of a <see cref="Query"/>; <see cref="Condition"/> holds its where expression the same way.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Null until SetExpression is called. ToString passes that null through rather than an
        /// empty string.
        /// </summary>
        private string expression;

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <returns>A string expression, null while there is none.</returns>
        public string GetExpression()
        {
            return expression;
        }

        /// <summary>
        /// Sets the expression.
        /// </summary>
        /// <param name="expression">A string expression.</param>
        public void SetExpression(string expression)
        {
            this.expression = expression;
        }

        /// <summary>
        /// Returns the expression, null while there is none.
        /// </summary>
        public override string ToString()
        {
            return expression;
        }
    }
}
