namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Holds the messages used by the extension methods.
    /// </summary>
    internal static class GlobalResource
    {
        /// <summary>
        /// The message of the exception thrown when a lambda's body is not a member access.
        /// </summary>
        internal const string Argument_ExpressionNotMemberExpression = "The expression is not a member expression.";
    }
}
