/*
 * Reflection helpers for System.Type: an interface check, a Nullable test, and a readable name
 * formatter that writes generic arguments recursively. The interface check compares by assembly,
 * module and metadata token rather than by Type equality, and uses the same comparison for the
 * type itself and for each interface it implements.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Alrinor.Sprout.Extensions
{
    public static class TypeExtensions
    {
        public static bool HasInterface(this Type type, Type typeInterface)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (typeInterface == null)
            {
                throw new ArgumentNullException(nameof(typeInterface));
            }

            if (!typeInterface.IsInterface)
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} is not an interface.",
                        typeInterface),
                    nameof(typeInterface));
            }

            // A type passed as its own interface counts as implementing it.
            if (SameMetadataToken(type, typeInterface))
            {
                return true;
            }

            // Tokens identify definitions, so IList<int> matches IList<> and also IList<string>;
            // generic arguments are ignored.
            return type
                .GetInterfaces()
                .Any(ifc => SameMetadataToken(ifc, typeInterface));
        }

        public static bool IsNullable(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // True for a closed Nullable<T> and for the open Nullable<> definition itself.
            return 
                type.IsGenericType && 
                type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static string GetTypeName(this Type type)
        {
            // Example: Dictionary<string, List<int>> yields Dictionary`2<String, List`1<Int32>>,
            // since Type.Name keeps the arity suffix; an open definition has no arguments and
            // gives List`1<>.
            if (type.IsGenericType)
            { 
                var builder = new StringBuilder();

                builder.Append(type.Name);
                builder.Append("<");

                for (int i = 0; i < type.GenericTypeArguments.Length; ++i)
                {
                    builder.Append(type.GenericTypeArguments[i].GetTypeName());

                    if (i < type.GenericTypeArguments.Length - 1)
                    {
                        builder.Append(", ");
                    }
                }

                builder.Append(">");

                return builder.ToString();
            }

            return type.Name;
        }

        /// <summary>
        /// Assembly and module are checked first because metadata tokens are only unique within one
        /// module.
        /// </summary>
        private static bool SameMetadataToken(
            MemberInfo memberInfo1, MemberInfo memberInfo2)
        {
            return 
                (memberInfo1.Module.Assembly != memberInfo2.Module.Assembly) ?
                    false :
                    (memberInfo1.Module          != memberInfo2.Module)  ? 
                        false : 
                        (memberInfo1.MetadataToken == memberInfo2.MetadataToken);
        }
    }
}
