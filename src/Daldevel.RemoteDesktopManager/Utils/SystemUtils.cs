/*
 * True whenever the process runs as 32-bit, whatever the processor.
 */
using System;

namespace Daldevel.Utils
{
    public static class SystemUtils
    {
        public static bool RunningInX86 => !Environment.Is64BitProcess;
    }
}
