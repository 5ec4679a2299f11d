using System;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Extends the built-in <see cref="int"/> type with additional convenience methods to encapsulate common constructs.
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>
        /// Invokes an action a specified number of times.
        /// </summary>
        /// <param name="iterations">The number of iterations.</param>
        /// <param name="action">The action to be invoked.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="action"/> is <see langword="null"/>.</exception>
        /// <example>
        /// The following example invokes action 3 times:
        /// <code lang="C#">
        /// 3.Times(() => Console.WriteLine("Hello World!"));
        /// </code>
        /// </example>
        public static void Times(this int iterations, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // A zero or negative count never enters the loop, so the action is not invoked and
            // nothing is thrown.
            int currentIteration = 0;

            while (currentIteration < iterations)
            {
                // An exception from the action ends the loop at once; the iterations after it are
                // not run.
                action();
                currentIteration++;
            }
        }

        /// <summary>
        /// Invokes an action a specified number of times.
        /// </summary>
        /// <param name="iterations">The number of iterations.</param>
        /// <param name="action">The action to be invoked, expecting the current number of iterations to be passed as first parameter.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="action"/> is <see langword="null"/>.</exception>
        /// <example>
        /// The following example invokes action 3 times:
        /// <code lang="C#">
        /// 3.Times((int i) => Console.WriteLine("Invocation Number: {0} ", i));
        /// </code></example>
        public static void Times(this int iterations, Action<int> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The index passed in counts from 0 to iterations - 1, so 3.Times gives 0, 1 and 2.
            for (int currentIteration = 0; currentIteration < iterations; currentIteration++)
            {
                action(currentIteration);
            }
        }
    }
}
