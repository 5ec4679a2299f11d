using System;
using System.ComponentModel;
using Xunit;

#pragma warning disable CS0618 // IsProperty is obsolete, yet still a job of the library.

namespace Alrinor.Sprout.Extensions.Tests
{
    public class PropertyChangedEventArgsExtensionsTests
    {
        public string Name { get; set; }

        public int Count { get; set; }

        [Fact]
        public void IsPropertyMatchesTheNamedMemberAndRejectsOtherBodies()
        {
            var args = new PropertyChangedEventArgs("Count");

            // With object as the type argument, the int Count is boxed inside the lambda, and it
            // must still match.
            Assert.True(args.IsProperty<object>(() => Count));
            Assert.False(args.IsProperty(() => Name));

            // A constant body is not a member access. StartsWith leaves room for anything the
            // exception appends after the message.
            var error = Assert.Throws<ArgumentException>(() => args.IsProperty(() => 5));
            Assert.StartsWith("The expression is not a member expression.", error.Message);
        }
    }
}
