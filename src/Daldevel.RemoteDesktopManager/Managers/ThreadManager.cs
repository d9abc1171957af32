using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Runs work on the thread of the GLib main loop, where the windows live.
    /// </summary>
    public static class ThreadManager
    {
        [DllImport("libglib-2.0.so.0")]
        private static extern bool g_main_context_acquire(IntPtr context);

        [DllImport("libglib-2.0.so.0")]
        private static extern void g_main_context_release(IntPtr context);

        /// <summary>
        /// Runs the function at once when this thread may use the main loop (it runs it, or none
        /// does); otherwise hands it to the loop and waits for its result.
        /// </summary>
        public static T InvokeAndReturn<T>(Func<T> function)
        {
            var context = GLib.MainContext.Default.Handle;
            if (g_main_context_acquire(context))
            {
                try
                {
                    return function();
                }
                finally
                {
                    g_main_context_release(context);
                }
            }

            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            GLib.Idle.Add(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }

                return false;
            });
            done.Wait();

            if (error != null)
                throw new InvalidOperationException("The work on the main loop failed.", error);

            return result;
        }
    }
}
