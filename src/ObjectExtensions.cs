using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Extends the built-in <see cref="T:System.Object"/> type with additional convenience methods to encapsulate common constructs.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Performs a deep copy of the given object.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="object">The object to clone.</param>
        /// <returns>A deep-copy of the given object.</returns>
        /// <remarks>
        /// Uses the <see cref="T:System.Runtime.Serialization.Formatters.Binary.BinaryFormatter"/> to
        /// serialize and deserialize the object to create the deep-copy. The formatter will not check member accessibility
        /// (no public, internal or protected restrictions).
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", Justification = "Is not an indexer.")]
        public static T GenericDeepClone<T>(this T @object)
        {
            // A null reference, or a value type equal to its default such as 0, is returned as
            // default without being serialized.
            if (object.Equals(@object, default(T)))
            {
                return default(T);
            }

            // Every object in the graph must be marked serializable, or Serialize throws
            // SerializationException.
            using (var memoryStream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();

                // ReSharper disable PossibleNullReferenceException
                formatter.Serialize(memoryStream, @object);
                // The stream position sits at the end after writing, so it has to be reset before
                // the data can be read back.
                memoryStream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Safely disposes the given object only if it inherits from <see cref="T:System.IDisposable"/>.
        /// </summary>
        /// <param name="object">The object to dispose.</param>
        public static void TryDispose(this object @object)
        {
            // A null argument or an object that is not IDisposable is skipped silently rather than
            // throwing.
            var disposable = @object as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
