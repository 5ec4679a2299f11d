namespace Alrinor.Sprout.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///     Provides extensions for lists.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        ///     Gets the last element of a sequence without any checks.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <returns>The last element of the sequence.</returns>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static T Back<T>(this IList<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // An empty list makes this index -1, and only the indexer's own range check rejects
            // it.
            return source[source.Count - 1];
        }

        /// <summary>
        ///     Gets the last element of a sequence.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <param name="count">The count.</param>
        /// <returns>A list of the last count elements.</returns>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static IList<T> Back<T>(this IList<T> source, int count)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "The count should be greater than or equal to zero.");
            }

            int skip = source.Count - count;
            if (skip >= 0)
            {
                return source.Skip(skip).ToList();
            }

            // When count exceeds Count, skip is negative and the source instance itself is
            // returned rather than a new list, so changes to the result reach the source.
            // Otherwise, with Count 5 and count 2, skip is 3 and a new list holds the last two
            // items; count 0 gives an empty list.
            return source;
        }

        /// <summary>
        ///     Performs the specified action on each element of an IList.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <param name="action">The action to be performed.</param>
        /// <exception cref="ArgumentNullException">The source or action argument is null.</exception>
        public static void ForEach<T>(this IList<T> source, Action<T, int, IList<T>> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            int i = 0;
            foreach (T e in source)
            {
                // The index is read before it is incremented, so the first element gets 0. The
                // whole list is passed as well. Changing a List<T> through it while the loop runs
                // makes its enumerator throw InvalidOperationException.
                action(e, i++, source);
            }
        }

        /// <summary>
        ///     Gets the first element of a sequence without any checks.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <returns>The first element of the sequence.</returns>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static T Front<T>(this IList<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // On an empty list index 0 is out of range, and only the indexer's own range check
            // rejects it.
            return source[0];
        }

        /// <summary>
        ///     Gets the first element of a sequence.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <param name="count">The count.</param>
        /// <returns>A list of the first count elements.</returns>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static IList<T> Front<T>(this IList<T> source, int count)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "The count should be greater than or equal to zero.");
            }

            // Take stops at the end of the list, so a count larger than Count yields a copy of the
            // whole list. The result is always a new list.
            return source.Take(count).ToList();
        }

        /// <summary>
        ///     Resizes the capacity of a List
        /// </summary>
        /// <typeparam name="TKey">The list type.</typeparam>
        /// <typeparam name="TValue">The collection type.</typeparam>
        /// <param name="source">The list to resize.</param>
        /// <param name="items">The items will be add to list.</param>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static void Grow<TKey, TValue>(this List<TKey> source, IEnumerable<TValue> items)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A zero extra capacity reserves room for exactly the items about to be added.
            Grow(source, items, 0);
        }

        /// <summary>
        ///     Resizes the capacity of a List
        /// </summary>
        /// <typeparam name="TKey">The list type.</typeparam>
        /// <typeparam name="TValue">The collection type.</typeparam>
        /// <param name="source">The list to resize.</param>
        /// <param name="items">The items will be add to list.</param>
        /// <param name="extraCapacity">Extra capacity to add.</param>
        /// <exception cref="ArgumentNullException">The source argument is null.</exception>
        public static void Grow<TKey, TValue>(this List<TKey> source, IEnumerable<TValue> items, int extraCapacity)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Only a collection reports its size without being enumerated. For any other sequence,
            // including null, the capacity is left as it is.
            if (items is ICollection<TValue> collection)
            {
                // This sets the capacity outright, so it can also shrink a list that already has
                // more room. With Count 3, four items and extraCapacity 2 the capacity becomes 9.
                // A total below Count, for example from a negative extraCapacity, makes List<T>
                // throw ArgumentOutOfRangeException.
                source.Capacity = source.Count + collection.Count + extraCapacity;
            }
        }

        /// <summary>
        /// Inserts an element into the <see cref="List{T}"/> using the <paramref name="predicate"/> to define where to insert.
        /// </summary>
        /// <typeparam name="T">Type of items in the list.</typeparam>
        /// <param name="list">The list to perform operation.</param>
        /// <param name="newObject">The item that will be inserted.</param>
        /// <param name="predicate">A predicate that will be called once for each index starting with 0 until it returns true or the collation has buildend.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/>, or <paramref name="predicate"/> is <c>null</c>.</exception>
        public static void Insert<T>(this IList<T> list, T newObject, Func<T, T, bool> predicate)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            // The predicate receives the new item first and the existing item second. The item
            // goes in before the first existing item for which it returns true. An empty list, or
            // a predicate that never matches, appends the item at the end.
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(newObject, list[i]))
                {
                    list.Insert(i, newObject);
                    return;
                }
            }

            list.Add(newObject);
        }

        /// <summary>
        /// Inserts an element into a sorted list which uses an extracted value for sorting.
        /// </summary>
        /// <typeparam name="T">Type of items in the list.</typeparam>
        /// <param name="list">The list to perform operation.</param>
        /// <param name="newObject">The item that will be inserted.</param>
        /// <param name="property">The attribute to us for sorting.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/>, or <paramref name="property"/> is <c>null</c>.</exception>
        public static void Insert<T>(this IList<T> list, T newObject, Func<T, string> property, bool ignoreCase = true)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // The strict less-than places the new item after every existing item with an equal
            // key, so items with the same key keep their insertion order. With keys a, b, b, c a
            // new b lands at index 3. string.Compare orders a null key before any string.
            list.Insert(newObject, (newItem, existingItem) => string.Compare(property(newItem), property(existingItem), comparison) < 0);
        }

        /// <summary>
        /// Inserts an element into a sorted list which uses an extracted value for sorting.
        /// </summary>
        /// <typeparam name="T">Type of items in the list.</typeparam>
        /// <param name="list">The list to perform operation.</param>
        /// <param name="newObject">The item that will be inserted.</param>
        /// <param name="property">The attribute to us for sorting.</param>
        /// <param name="comparer">How two values are compared</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/>, or <paramref name="property"/> is <c>null</c>.</exception>
        public static void Insert<T>(this IList<T> list, T newObject, Func<T, string> property, IComparer<string> comparer)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // The null check for list is left to the predicate overload, which this call reaches
            // as an extension method even when list is null.
            list.Insert(newObject, (newItem, existingItem) => comparer.Compare(property(newItem), property(existingItem)) < 0);
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than or equal to the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="list">The list to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="T"/>.</param>
        public static int LowerBound<T>(this IList<T> list, T value, IComparer<T> comparer = null)
        {
            // The whole list is searched, so a value larger than every element yields Count.
            return list.LowerBound(0, list.Count, value, comparer);
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than or equal to the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="list">The list to be searched.</param>
        /// <param name="first">The first index in <paramref name="list"/> to be searched.</param>
        /// <param name="last">The last index in <paramref name="list"/> to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="T"/>.</param>
        /// <returns>The zero-based index of <paramref name="value"/> in the sorted <see cref="IList{T}"/> if found; otherwise, the first index where <paramref name="value"/> maybe located.</returns>
        public static int LowerBound<T>(this IList<T> list, int first, int last, T value, IComparer<T> comparer = null)
        {
            // A null comparer falls back to Comparer<T>.Default. If T does not implement a
            // comparison interface, that comparer throws at the first probe of a non-empty range.
            comparer = comparer ?? Comparer<T>.Default;
            int count = last - first;

            while (count > 0)
            {
                // The range is half-open, [first, last), so last is one past the final index
                // searched and count is the number of candidates left. Taking mid as first + count
                // / 2 keeps the index inside the range without adding first and last together.
                int mid = first + (count / 2);

                if (comparer.Compare(list[mid], value) < 0)
                {
                    first = ++mid;
                    // The element at mid is less than value, so mid and everything to its left are
                    // dropped, and count shrinks by the left half plus one. With first 0 and count
                    // 5, mid is 2, first becomes 3 and count becomes 2.
                    count -= (count / 2) + 1;
                }
                else
                {
                    count /= 2;
                }
            }

            // first is the lowest index whose element is not less than value, or last if there is
            // none. For [1, 3, 3, 5] a value of 3 gives 1, 4 gives 3 and 6 gives 4.
            return first;
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than or equal to the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of <paramref name="value"/>.</typeparam>
        /// <param name="list">The list to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="TElement"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the first location the item would be located.</returns>
        public static int LowerBound<TSource, TElement>(this IList<TSource> list, Func<TSource, TElement> selector, TElement value, IComparer<TElement> comparer = null)
        {
            return list.LowerBound(selector, 0, list.Count, value, comparer);
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than or equal to the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of <paramref name="value"/>.</typeparam>
        /// <param name="list">The list to be searched.</param>
        /// <param name="first">The first index in <paramref name="list"/> to be searched.</param>
        /// <param name="last">The last index in <paramref name="list"/> to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="TElement"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the first location the item would be located.</returns>
        public static int LowerBound<TSource, TElement>(this IList<TSource> list, Func<TSource, TElement> selector, int first, int last, TElement value, IComparer<TElement> comparer = null)
        {
            comparer = comparer ?? Comparer<TElement>.Default;
            int count = last - first;

            while (count > 0)
            {
                int mid = first + (count / 2);

                // The list must be sorted by the selected key under this same comparer. The
                // selector runs once per probe, about log2 of the range length times.
                if (comparer.Compare(selector(list[mid]), value) < 0)
                {
                    first = ++mid;
                    count -= (count / 2) + 1;
                }
                else
                {
                    count /= 2;
                }
            }

            return first;
        }

        /// <summary>
        ///     Removes all the elements which returns <c>true</c> when evaluated by predicate.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list.</param>
        /// <param name="predicate">The predicate to be evaluated.</param>
        /// <returns>The number of removed elements.</returns>
        /// <exception cref="ArgumentNullException">The source or <paramref name="predicate" /> argument is null.</exception>
        public static int RemoveWhere<T>(this IList<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            int numRemoved = 0;
            for (int i = 0; i < source.Count; i++)
            {
                if (predicate(source[i]))
                {
                    // Decrementing i after the removal makes the loop look again at the element
                    // that shifted down into position i. Without it, the second of two matching
                    // neighbours would be skipped. For a List<T> every removal shifts the tail, so
                    // many matches cost quadratic time.
                    source.RemoveAt(i--);
                    numRemoved++;
                }
            }

            return numRemoved;
        }

        /// <summary>
        /// Sorts a <see cref="List{T}"/> by the key returned by the <paramref name="selector"/>.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of items returned by the <paramref name="selector"/>.</typeparam>
        /// <param name="list">The list to be sorted.</param>
        /// <param name="selector">The selector used to identify element by which to sort.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/>, or <paramref name="selector"/> is <c>null</c>.</exception>
        public static void Sort<TSource, TElement>(this List<TSource> list, Func<TSource, TElement> selector) where TElement : IComparable<TElement>
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // CompareTo is called on the first key, so the selector must not return null for
            // reference-type keys. List<T>.Sort is not stable, so items with equal keys may change
            // order. The selector runs twice per comparison.
            list.Sort((a, b) => selector(a).CompareTo(selector(b)));
        }

        /// <summary>
        /// Sorts a <see cref="List{T}"/> by the key returned by the <paramref name="selector"/>.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of items returned by the <paramref name="selector"/>.</typeparam>
        /// <param name="list">The list to be sorted.</param>
        /// <param name="selector">The selector used to identify element by which to sort.</param>
        /// <param name="comparer">Controls the sort order.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/>, <paramref name="selector"/>, or <paramref name="comparer"/> is <c>null</c>.</exception>
        public static void Sort<TSource, TElement>(this List<TSource> list, Func<TSource, TElement> selector, IComparer<TElement> comparer)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            if (comparer == null)
            {
                throw new ArgumentNullException(nameof(comparer));
            }

            // List<T>.Sort is not stable, so items whose keys compare equal may end up in any
            // order.
            list.Sort((a, b) => comparer.Compare(selector(a), selector(b)));
        }

        /// <summary>
        /// Removes the element at the specified index if exists inside the source.
        /// </summary>
        /// <typeparam name="T">The sequence type.</typeparam>
        /// <param name="source">The list to perform the remove operation.</param>
        /// <param name="index">The zero-based index.</param>
        /// <returns><c>true</c> when the element was removed; <c>false</c> when the index is out of range.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
        public static bool TryRemoveAt<T>(this IList<T> source, int index)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A negative index, or one at or past Count, returns false here instead of letting
            // RemoveAt throw.
            if (index < 0 || index >= source.Count)
            {
                return false;
            }

            source.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="list">The List to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="T"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the last location.</returns>
        public static int UpperBound<T>(this IList<T> list, T value, IComparer<T> comparer = null)
        {
            return list.UpperBound(0, list.Count, value, comparer);
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="list">The List to be searched.</param>
        /// <param name="first">The first index in <paramref name="list"/> to be searched.</param>
        /// <param name="last">One past the last index in <paramref name="list"/> to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="T"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the first location item would fit.</returns>
        public static int UpperBound<T>(this IList<T> list, int first, int last, T value, IComparer<T> comparer = null)
        {
            comparer = comparer ?? Comparer<T>.Default;
            int count = last - first;

            while (count > 0)
            {
                int mid = first + (count / 2);

                // An element equal to value is also passed over. That is what separates this from
                // LowerBound: the result is the first element strictly greater than value.
                if (comparer.Compare(value, list[mid]) >= 0)
                {
                    first = ++mid;
                    count -= (count / 2) + 1;
                }
                else
                {
                    count /= 2;
                }
            }

            // For [1, 3, 3, 5] a value of 3 gives 3, so LowerBound and UpperBound together bound
            // the run of equal elements, here indexes 1 to 2. A value at or past every element
            // gives last.
            return first;
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of value.</typeparam>
        /// <param name="list">The List to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="TElement"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the last location.</returns>
        public static int UpperBound<TSource, TElement>(this IList<TSource> list, Func<TSource, TElement> selector, TElement value, IComparer<TElement> comparer = null)
        {
            return list.UpperBound(selector, 0, list.Count, value, comparer);
        }

        /// <summary>
        /// Searches a range of elements in a sorted <see cref="IList{T}"/> for the first element greater than the specified value using the specified <see cref="IComparer{T}"/> or if null the default comparer for the type.
        /// </summary>
        /// <typeparam name="TSource">The type of items in the list.</typeparam>
        /// <typeparam name="TElement">The type of value.</typeparam>
        /// <param name="list">The List to be searched.</param>
        /// <param name="value">The item to be searched for.</param>
        /// <param name="comparer">The <paramref name="comparer"/> used to compare <paramref name="value"/> or if <c>null</c> it will default to comparer of type <typeparamref name="TElement"/>.</param>
        /// <returns>The zero-based index of the found element otherwise the last location.</returns>
        public static int UpperBound<TSource, TElement>(this IList<TSource> list, Func<TSource, TElement> selector, int first, int last, TElement value, IComparer<TElement> comparer = null)
        {
            comparer = comparer ?? Comparer<TElement>.Default;
            int count = last - first;

            while (count > 0)
            {
                int mid = first + (count / 2);

                // As in the plain overload, an equal key moves the search right, so the result is
                // the first element whose key is strictly greater than value.
                if (comparer.Compare(value, selector(list[mid])) >= 0)
                {
                    first = ++mid;
                    count -= (count / 2) + 1;
                }
                else
                {
                    count /= 2;
                }
            }

            return first;
        }
    }
}
