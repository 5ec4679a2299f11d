using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using NLog;

namespace Alrinor.Sprout.Extensions
{
    /// <summary>
    /// Contains extension methods for the <see cref="T:System.Threading.Tasks.Task"/> and <see cref="T:System.Threading.Tasks.Task`1"/> classes.
    /// </summary>
    [SuppressMessage(
        "Microsoft.StyleCop.CSharp.DocumentationRules",
        "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Need logger.")]
    [ExcludeFromCodeCoverage]
    public static class TaskExtensions
    {
        /// <summary>
        /// One logger is shared by every caller and every continuation in this class.
        /// </summary>
        internal static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Adds an error logger to a <see cref="T:System.Threading.Tasks.Task"/>.
        /// </summary>
        /// <param name="task">The task to add the error logger to.</param>
        /// <returns>A new continuation task. Do not use the return value to await the task since errors will get rethrown. Use "await task;" instead.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <c>null</c>.</exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Checked")]
        public static Task ContinueWithErrorLogging(this Task task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // OnlyOnFaulted cancels the continuation when the task completes normally or is
            // cancelled, so awaiting the returned task throws TaskCanceledException in those
            // cases.
            return task.ContinueWith(new Action<Task>(LogTaskErrors), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Adds an error logger to a <see cref="T:System.Threading.Tasks.Task`1"/>.
        /// </summary>
        /// <param name="task">The task to add the error logger to.</param>
        /// <returns>A new continuation task. Do not use the return value to await the task since errors will get rethrown. Use "await task;" instead.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task"/> is <c>null</c>.</exception>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Checked.")]
        public static Task<T> ContinueWithErrorLogging<T>(this Task<T> task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // The typed continuation produces the original result again, so on a faulted task the
            // returned task faults as well.
            return task.ContinueWith<T>(LogTaskErrors<T>, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Break execution if the debugger is attached. Has no effect in release builds.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerHidden]
        private static void BreakInDebugOnly()
        {
            if (Debugger.IsAttached)
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                Debugger.Break();
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Called from a task continuation.")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Doing something defensive.")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1045:DoNotPassTypesByReference",
            MessageId = "0#",
            Justification = "Does not matter.")]
        [DebuggerHidden]
        private static T LogTaskErrors<T>(Task<T> task)
        {
            // This logs first and then reads Result, so the logging happens before the original
            // AggregateException is rethrown into the returned task. The cast picks the
            // non-generic overload.
            LogTaskErrors((Task)task);

            return task.Result;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Doing something defensive.")]
        [SuppressMessage(
            "Microsoft.Design", 
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "Parameter counted.")]
        [DebuggerHidden]
        private static void LogTaskErrors(Task task)
        {
            // Both Task and Task<T> share this one logging path.
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // It makes sense to break in the debugger at this point, since the exception occurred in the task continuation (LogTaskErrors)
            // which is usually not wrapped inside try/catch by the user.
            BreakInDebugOnly();

            // The continuation only runs on faulted tasks, so the else branch runs only when this
            // method is reached some other way.
            if (task.Status == TaskStatus.Faulted)
            {
                // The AggregateException fills the {0} placeholder, cancellations included.
                Logger.Error("Exceptions thrown by Task: {0}.", task.Exception);

                // On a faulted task Exception is always set; inner exceptions are logged one by
                // one.
                if (task.Exception != null)
                {
                    // Log individual exceptions as well (it is an AggregateException), skipping cancellations.
                    foreach (var inner in task.Exception.InnerExceptions
                        .Where(exception => !(exception is OperationCanceledException)))
                    {
                        // Cancellation exceptions inside the aggregate are filtered out, so a
                        // fault made up only of cancellations logs the header and nothing more.
                        Logger.Error(inner);
                    }
                }
            }
            else
            {
                // The status is passed as a format argument, so here the placeholder is filled in.
                Logger.Error("Exception thrown by Task: Status = {0}.", task.Status);
            }

            // It also makes sense to notify the debugger again (especially since logging might discard the exception - it should not, but better safe than sorry).
            BreakInDebugOnly();
        }
    }
}
