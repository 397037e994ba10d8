using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The test process's own settings, made as it loads.
    /// </summary>
    internal static class TestProcess
    {
        [ModuleInitializer]
        internal static void Prepare()
        {
            // The process hosts the DAS service and the local servers on the thread pool while
            // tests of other collections wait on calls that need pool threads too; Mono adds pool
            // threads slowly, so the service could stall for half a minute.
            ThreadPool.SetMinThreads(32, 32);

            // Mono defines no %appdata%: the usage data's upload thread, which outlives its test,
            // would make a folder named so in the working directory (the test project's).
            if (Environment.GetEnvironmentVariable("appdata") == null)
            {
                Environment.SetEnvironmentVariable("appdata", Path.Combine(Path.GetTempPath(), "dalvetia-tests-appdata"));
            }
        }
    }
}
