/*
 * Bridges asynchronous code into callers that cannot await. FireAndForget starts a delegate on the
 * thread pool and logs any exception instead of rethrowing it. RunSync starts a delegate through a
 * shared factory bound to the default scheduler and blocks until the inner task finishes, so the
 * awaited work never resumes on the caller's context.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using LorveRia.Controller;

namespace LorveRia.Tools
{
    public static class AsyncUtil
    {
        public static void FireAndForget(Func<Task> taskFunc)
        {
            Task.Run(async () =>
            {
                try
                {
                    await taskFunc().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The logged name belongs to the method behind the delegate, not to the code
                    // that called FireAndForget.
                    var name = taskFunc.GetMethodInfo().Name;
                    TracerLog.WriteLogError("AsyncUtil FireAndForget: " + name, ex);
                }
            });
        }

        // https://stackoverflow.com/questions/5807128/an-elegant-way-to-get-the-current-executing-method-name
        public static string GetActualAsyncMethodName(
        [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        { return name; }
        private static readonly TaskFactory _taskFactory = new
            TaskFactory(CancellationToken.None,
                        TaskCreationOptions.None,
                        TaskContinuationOptions.None,
                        TaskScheduler.Default);
        /// <summary>
        /// Exécute un code async "comme si"c'était synchrone"
        /// https://blogs.msdn.microsoft.com/pfxteam/2012/04/13/should-i-expose-synchronous-wrappers-for-asynchronous-methods/
        /// will use like this in existing sync code
        ///  string result = AsyncUtil.RunSync<string>(() => asyncClass.ResultingMethodAsync("param1"));//ResultingMethodAsync(object param1, int param2)
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            // StartNew on an async delegate yields a task of a task. Unwrap follows the inner one,
            // and GetResult rethrows its exception directly rather than wrapped in an
            // AggregateException.
            _taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }
        public static TResult RunSync<TResult>(Func<Task<TResult>> task)
        {
            return _taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }
    }
}
