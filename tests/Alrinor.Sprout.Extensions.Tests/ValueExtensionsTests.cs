/*
 * Tests the small value helpers: filling a ConcurrentBag, combining Guids with XOR, reading XML
 * attribute and element values, aligning a time to a quarter hour, and repeating an action a
 * number of times.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Alrinor.Sprout.Extensions.Collections;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class ValueExtensionsTests
    {
        [Fact]
        public void AddRangePutsEveryValueInTheBag()
        {
            var bag = new ConcurrentBag<int>();

            // A ConcurrentBag has no fixed order, so its contents are sorted before they are
            // compared.
            bag.AddRange(new[] { 1, 2, 3 });

            Assert.Equal(new[] { 1, 2, 3 }, bag.OrderBy(i => i));
            // A null bag and null values both throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => ((ConcurrentBag<int>)null).AddRange(new[] { 1 }));
            Assert.Throws<ArgumentNullException>(() => bag.AddRange(null));
        }

        [Fact]
        public void XorCombinesTheBytesOfTwoGuids()
        {
            var left = Guid.NewGuid();
            var right = Guid.NewGuid();

            var result = left.Xor(right);

            // The XOR is taken byte by byte over ToByteArray.
            Assert.Equal(left.ToByteArray().Zip(right.ToByteArray(), (l, r) => (byte)(l ^ r)), result.ToByteArray());
            // XOR with the same right value again restores the left value, since x ^ r ^ r is x.
            Assert.Equal(left, result.Xor(right));
        }

        [Fact]
        public void AttributeAndElementValuesAreReadInOrder()
        {
            var root = XElement.Parse("<r a='1' b='2'><c>x</c><c>y</c></r>");

            // Values come back in document order.
            Assert.Equal(new[] { "1", "2" }, root.Attributes().AttributeValues());
            Assert.Equal(new[] { "x", "y" }, root.Elements().ElementValues());
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<XAttribute>)null).AttributeValues());
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<XElement>)null).ElementValues());
        }

        [Fact]
        public void AlignToQuarterDropsTheRestOfTheQuarterAndKeepsKind()
        {
            // 190961 ticks is about 19 ms. 12:48:31 plus those ticks aligns to 12:45:00, dropping
            // the seconds and the sub-second part.
            var aligned = new DateTime(2019, 10, 2, 12, 48, 31, DateTimeKind.Utc).AddTicks(190961).AlignToQuarter();

            Assert.Equal(new DateTime(2019, 10, 2, 12, 45, 0), aligned);
            // DateTime equality ignores Kind, so Kind is checked on its own.
            Assert.Equal(DateTimeKind.Utc, aligned.Kind);
        }

        [Fact]
        public void TimesRunsTheActionWithIndexesAndRejectsNull()
        {
            var calls = 0;
            var indexes = new List<int>();

            // A count of 0 or -1 runs nothing, so calls ends at 3 and indexes holds only 0, 1 and
            // 2.
            3.Times(() => calls++);
            3.Times(i => indexes.Add(i));
            0.Times(() => calls++);
            (-1).Times(i => indexes.Add(i));

            Assert.Equal(3, calls);
            Assert.Equal(new[] { 0, 1, 2 }, indexes);
            // A null action throws even when the count is positive.
            Assert.Throws<ArgumentNullException>(() => 1.Times((Action)null));
            Assert.Throws<ArgumentNullException>(() => 1.Times((Action<int>)null));
        }
    }
}
