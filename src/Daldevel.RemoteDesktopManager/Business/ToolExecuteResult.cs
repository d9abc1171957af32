/*
 * The outcome of a session tool run: a success flag, an exit code and the captured text. Failed
 * builds a failure with exit code -1 and empty output.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class ToolExecuteResult
    {
        public bool Success { get; set; }

        public int ExitCode { get; set; }

        public string Output { get; set; }

        public string Error { get; set; }

        public static ToolExecuteResult Failed(string error)
        {
            return new ToolExecuteResult { Success = false, ExitCode = -1, Output = string.Empty, Error = error };
        }
    }
}
