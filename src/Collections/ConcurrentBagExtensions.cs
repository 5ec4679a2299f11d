/*
 * Extension method that adds each element of a sequence to a ConcurrentBag, rejecting a null bag
 * or a null sequence before adding anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Alrinor.Sprout.Extensions.Collections
{
    public static class ConcurrentBagExtensions
    {
        public static void AddRange<T>(
            this ConcurrentBag<T> source, 
            IEnumerable<T> values)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Items are added one Add call at a time, so other threads may see a partly added
            // range.
            foreach (var value in values)
            {
                source.Add(value);
            }
        }
    }
}
