/*
 * Tests the reflection helpers against types declared at the bottom of this class. A serializable
 * Node tree is used for cloning. In the attribute hierarchy, Derived gets SpecialMark only by
 * inheriting it from Base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class ReflectionExtensionsTests
    {
        [Fact]
        public void GenericDeepCloneCopiesTheWholeGraph()
        {
            var original = new Node { Name = "root", Children = { new Node { Name = "child" } } };

            // The copy must share no collection or child node with the original.
            var copy = original.GenericDeepClone();

            Assert.NotSame(original.Children, copy.Children);
            Assert.NotSame(original.Children[0], copy.Children[0]);
            Assert.Equal("child", copy.Children.Single().Name);
            // A null reference clones to null, and a value type clones to an equal value.
            Assert.Null(((Node)null).GenericDeepClone());
            Assert.Equal(0, 0.GenericDeepClone());
            // The test class is not marked [Serializable], so cloning it fails with
            // SerializationException.
            Assert.Throws<SerializationException>(() => new ReflectionExtensionsTests().GenericDeepClone());
        }

        [Fact]
        public void TryDisposeDisposesOnlyDisposables()
        {
            var stream = new MemoryStream();

            // Only the MemoryStream is disposable. A plain object and null must pass through
            // silently.
            stream.TryDispose();
            new object().TryDispose();
            ((object)null).TryDispose();

            // CanRead turns false once the stream is disposed.
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void AttributesAreFoundThroughInheritanceAndDerivedTypes()
        {
            // Asking for the base MarkAttribute finds the derived SpecialMarkAttribute. Derived
            // carries it only through Base.
            Assert.IsType<SpecialMarkAttribute>(typeof(Derived).GetAttributes<MarkAttribute>().Single());
            Assert.IsType<SpecialMarkAttribute>(typeof(Derived).GetSingleAttribute<MarkAttribute>());
            Assert.True(typeof(Derived).HasAttribute<MarkAttribute>());

            // Node carries no mark, so the three calls give empty, null and false.
            Assert.Empty(typeof(Node).GetAttributes<MarkAttribute>());
            Assert.Null(typeof(Node).GetSingleAttribute<MarkAttribute>());
            Assert.False(typeof(Node).HasAttribute<MarkAttribute>());
        }

        [Fact]
        public void HasInterfaceMatchesOpenGenericsAndRejectsANonInterface()
        {
            // An open generic definition matches the closed interface that List<int> implements.
            Assert.True(typeof(List<int>).HasInterface(typeof(IEnumerable<>)));
            // An interface counts as having itself.
            Assert.True(typeof(IDisposable).HasInterface(typeof(IDisposable)));
            Assert.False(typeof(string).HasInterface(typeof(IDisposable)));
            // Passing a type that is not an interface throws instead of returning false.
            Assert.Throws<ArgumentException>(() => typeof(string).HasInterface(typeof(object)));
        }

        [Fact]
        public void IsNullableIsTrueOnlyForNullableValueTypes()
        {
            // Only Nullable<T> counts. A reference type such as string is false.
            Assert.True(typeof(int?).IsNullable());
            Assert.False(typeof(int).IsNullable());
            Assert.False(typeof(string).IsNullable());
        }

        [Fact]
        public void GetTypeNameSpellsOutGenericArguments()
        {
            // Each name keeps its arity suffix, such as `2, and its arguments are spelled out
            // recursively, separated by ", ".
            Assert.Equal("Dictionary`2<String, List`1<Int32>>", typeof(Dictionary<string, List<int>>).GetTypeName());
        }

        /// <summary>
        /// [Serializable] is what lets GenericDeepClone copy Node. Children starts out allocated,
        /// so the initializer in the clone test can add to it.
        /// </summary>
        [Serializable]
        public class Node
        {
            public string Name;

            public List<Node> Children = new List<Node>();
        }

        /// <summary>
        /// Inherited = true is what lets Derived see the mark placed on Base.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, Inherited = true)]
        public class MarkAttribute : Attribute
        {
        }

        public class SpecialMarkAttribute : MarkAttribute
        {
        }

        [SpecialMark]
        public class Base
        {
        }

        public class Derived : Base
        {
        }
    }
}
