using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq.Expressions;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Contains extension methods for the <see cref="T:System.ComponentModel.PropertyChangedEventArgs"/> class.
    /// </summary>
    public static class PropertyChangedEventArgsExtensions
    {
        /// <summary>
        /// Determines whether the given <see paramref="propertyChangedEventArgs"/> is about the specified property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyChangedEventArgs">The <see cref="T:System.ComponentModel.PropertyChangedEventArgs"/>.</param>
        /// <param name="expression">A lambda returning the property.</param>
        /// <returns>
        ///   <see langword="true"/> if the property changed event is for the given property; otherwise <see langword="false"/>.
        /// </returns>
        [Obsolete("Use nameof")]
        public static bool IsProperty<TProperty>(
            this System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs,
            Expression<Func<TProperty>> expression)
        {
            if (propertyChangedEventArgs == null)
            {
                throw new ArgumentNullException("propertyChangedEventArgs");
            }

            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            // Names compare by ordinal, case-sensitive equality, so "Name" does not match "name";
            // a null or empty PropertyName never equals a member name and yields false.
            return
                string.Equals(propertyChangedEventArgs.PropertyName, GetPropertyName(expression));
        }

        /// <summary>
        /// Accepts a body that is either a member access or a conversion wrapping one; any other
        /// body, such as a method call or a constant, throws ArgumentException.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Only used internally where parameters are already validated.")]
        [ExcludeFromCodeCoverage]
        private static string GetPropertyName<TProperty>(Expression<Func<TProperty>> expression)
        {
            // This cast is safe because IsProperty checks it.
            // ReSharper disable once PossibleNullReferenceException
            var memberExpression = expression.Body as MemberExpression;

            // Special case for value types where they are boxed in a unary expression.
            if (memberExpression == null)
            {
                // A lambda whose member type differs from TProperty, such as a value type returned
                // as object, gets a Convert node around the member access, so the member sits one
                // level down in Operand.
                var unary = expression.Body as UnaryExpression;
                if (unary != null)
                {
                    memberExpression = unary.Operand as MemberExpression;
                }
            }

            if (memberExpression == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, GlobalResource.Argument_ExpressionNotMemberExpression),
                    "expression");
            }

            // Only the member name is returned, so properties of the same name on different
            // declaring types compare equal.
            return memberExpression.Member.Name;
        }
    }
}
