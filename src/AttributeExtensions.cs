using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Contains extension methods for the <see cref="T:System.Reflection.ICustomAttributeProvider"/> interface and other derived classes.
    /// </summary>
    public static class AttributeExtensions
    {
        /// <summary>
        /// Returns all attributes of the specified type that are applied to this object.
        /// </summary>
        /// <typeparam name="T">The type of the attributes to retrieve.</typeparam>
        /// <param name="provider">The custom attribute provider. (MemberInfo implements this interface for example).</param>
        /// <returns>The attributes applied to this object.</returns>
        public static IEnumerable<T> GetAttributes<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // The true argument also picks up attributes inherited from base classes; OfType keeps
            // only instances assignable to T, derived attribute types included.
            return provider.GetCustomAttributes(typeof(T), true).OfType<T>();
        }

        /// <summary>
        /// Returns the first custom attribute of the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the attributes to retrieve.</typeparam>
        /// <param name="provider">The custom attribute provider. (MemberInfo implements this interface for example).</param>
        /// <returns>The first found attribute of the specified type or null, if no attributes of the give type are applied to the provider.</returns>
        public static T GetSingleAttribute<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // When several matching attributes are applied, the first one in GetCustomAttributes
            // order is returned and the rest are ignored; none gives null.
            return provider.GetAttributes<T>().FirstOrDefault();
        }

        /// <summary>
        /// Determines whether attributes with the specified type are applied to this object.
        /// </summary>
        /// <typeparam name="T">The type of the attributes to check.</typeparam>
        /// <param name="provider">The custom attribute provider. (MemberInfo implements this interface for example).</param>
        /// <returns>True if one or more attributes of the specified type are applied to this object, false if no attributes of the specified type are applied to this object.</returns>
        public static bool HasAttribute<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // Any stops at the first match, but GetCustomAttributes still builds every matching
            // attribute first.
            return provider.GetAttributes<T>().Any();
        }
    }
}
