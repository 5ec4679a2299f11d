/*
 * Tests the list helpers on small lists. Each test builds its own list, so no state is shared
 * between them. The checks cover access at both ends, indexed iteration, capacity reservation,
 * sorted insertion, binary-search bounds, bulk removal, keyed sorting and guarded removal by
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class ListExtensionsTests
    {
        [Fact]
        public void FrontAndBackGiveTheItemsAndRejectANegativeCount()
        {
            var list = new List<int> { 1, 2, 3, 4 };

            Assert.Equal(1, list.Front());
            Assert.Equal(4, list.Back());
            // With a count, Front and Back return that many items from each end, in list order.
            Assert.Equal(new[] { 1, 2 }, list.Front(2));
            Assert.Equal(new[] { 3, 4 }, list.Back(2));
            Assert.Throws<ArgumentOutOfRangeException>(() => list.Front(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => list.Back(-1));
        }

        [Fact]
        public void ForEachPassesEachItemWithItsIndexAndTheList()
        {
            IList<string> list = new List<string> { "a", "b" };
            var seen = new List<string>();

            list.ForEach((item, index, source) =>
            {
                Assert.Same(list, source);
                seen.Add(item + index);
            });

            Assert.Equal(new[] { "a0", "b1" }, seen);
        }

        [Fact]
        public void GrowReservesRoomForACollectionOnly()
        {
            var list = new List<int> { 1, 2, 3 };

            // The new capacity is 3 existing items plus 4 incoming plus 2 extra, which is 9.
            list.Grow(new[] { 4, 5, 6, 7 }, 2);
            Assert.Equal(9, list.Capacity);

            // 3 plus 1 is 4, which is below the current 9, yet capacity becomes 4. Grow sets the
            // capacity even when that shrinks it.
            list.Grow(new[] { 4 });
            Assert.Equal(4, list.Capacity);

            // Lazy() has no count without enumerating it, so the capacity stays at 4.
            list.Grow(Lazy());
            Assert.Equal(4, list.Capacity);
        }

        [Fact]
        public void InsertPlacesTheItemBeforeTheFirstGreaterAndAfterEqualKeys()
        {
            var numbers = new List<int> { 1, 3, 5, 7 };
            // The predicate tells when the new item goes before an existing one. 5 < 5 is false,
            // so the new 5 lands after the existing 5 and before 7.
            numbers.Insert(5, (item, existing) => item < existing);
            Assert.Equal(new[] { 1, 3, 5, 5, 7 }, numbers);

            var ignoringCase = new List<string> { "a", "B", "c" };
            // By default the keys compare without case, so "b" ties with "B" and goes after it.
            ignoringCase.Insert("b", s => s);
            Assert.Equal(new[] { "a", "B", "b", "c" }, ignoringCase);

            var ordinal = new List<string> { "a", "c" };
            // With false the comparison is case-sensitive. "B" lands first, which matches ordinal
            // order, where upper-case letters come before lower-case ones.
            ordinal.Insert("B", s => s, false);
            Assert.Equal(new[] { "B", "a", "c" }, ordinal);

            var compared = new List<string> { "a", "b", "c" };
            // With an explicit comparer, an equal key still lands after the existing "b".
            compared.Insert("b", s => s, StringComparer.Ordinal);
            Assert.Equal(new[] { "a", "b", "b", "c" }, compared);
        }

        [Fact]
        public void LowerAndUpperBoundEncloseTheRunOfEqualValues()
        {
            var list = new List<int> { 1, 3, 3, 5 };
            var keyed = list.Select(i => new { Key = i }).ToList();

            Assert.Equal(1, list.LowerBound(3));
            Assert.Equal(3, list.UpperBound(3));
            // Both range calls return 2, which is a boundary of the given range. Over the whole
            // list the answers would be 0 for value 1 and 4 for value 5.
            Assert.Equal(2, list.LowerBound(2, 4, 1));
            Assert.Equal(2, list.UpperBound(0, 2, 5));

            // The key-selector overloads must give the same indexes as the plain ones.
            Assert.Equal(1, keyed.LowerBound(x => x.Key, 3));
            Assert.Equal(3, keyed.UpperBound(x => x.Key, 3));
            Assert.Equal(2, keyed.LowerBound(x => x.Key, 2, 4, 1));
            Assert.Equal(2, keyed.UpperBound(x => x.Key, 0, 2, 5));
        }

        [Fact]
        public void RemoveWhereRemovesNeighboursAndCountsThem()
        {
            // 2 and 4 are neighbours. Removing one must not skip the other, and the call returns
            // the count, 3.
            var list = new List<int> { 1, 2, 4, 3, 6 };

            Assert.Equal(3, list.RemoveWhere(i => i % 2 == 0));
            Assert.Equal(new[] { 1, 3 }, list);
        }

        [Fact]
        public void SortOrdersByTheKey()
        {
            var list = new List<string> { "ccc", "a", "bb" };

            list.Sort(s => s.Length);
            Assert.Equal(new[] { "a", "bb", "ccc" }, list);

            // A reversed comparer on the key gives descending order.
            list.Sort(s => s.Length, Comparer<int>.Create((x, y) => y.CompareTo(x)));
            Assert.Equal(new[] { "ccc", "bb", "a" }, list);
        }

        [Fact]
        public void TryRemoveAtRemovesOnlyAnExistingIndex()
        {
            var list = new List<int> { 1, 2 };

            // -1 and Count (2) are both outside the list, so the call returns false without
            // throwing.
            Assert.False(list.TryRemoveAt(-1));
            Assert.False(list.TryRemoveAt(2));
            Assert.True(list.TryRemoveAt(0));
            Assert.Equal(new[] { 2 }, list);
        }

        /// <summary>
        /// Yields through an iterator, so its count is unknown to Grow.
        /// </summary>
        private static IEnumerable<int> Lazy()
        {
            yield return 1;
        }
    }
}
