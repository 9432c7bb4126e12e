/*
 * Tests Program.Main end to end by checking its exit code and, on success, the link read back from
 * a temporary log named by LINK_HANDLER_LOG. Error cases expect 2, 3 or 10.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace SyvoLin.Tests
{
    public class ProgramTests
    {
        // Runs Main as the OS would start it. Main returns once xdg-open is started, so on success
        // this waits a few seconds at most for the line that stubs/link-handler writes.
        private static (int Code, string Link) Run(params string[] args)
        {
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("LINK_HANDLER_LOG", log);
            int code = Program.Main(args);
            // Polls at most 50 times at 100 ms, about 5 s, and skips polling when Main failed.
            for (int i = 0; code == 0 && i < 50 && !File.ReadAllText(log).EndsWith('\n'); i++)
                Thread.Sleep(100);
            string link = File.ReadAllText(log).Trim();
            File.Delete(log);
            return (code, link);
        }

        [Fact]
        public void OpensTheAddOrderLinkForTheProject()
        {
            // The surrounding quotes are stripped, and "/", space and "&" become %2F, %20 and %26.
            var (code, link) = Run("--projectPath", "\"/tmp/Jobs/A & B.pr1\"");

            Assert.Equal(0, code);
            Assert.Equal("begoconnectapp:///app/orders/add-order-v2?projectName=A%20%26%20B&projectPath=%2Ftmp%2FJobs%2FA%20%26%20B.pr1", link);
        }

        [Fact]
        public void NameFallsBackToFileNameThenUntitled()
        {
            // ".pr1" is kept whole as the name, while a trailing slash leaves no file name, giving
            // "Untitled".
            Assert.Contains("?projectName=.pr1&", Run("/tmp/Jobs/.pr1").Link);
            Assert.Contains("?projectName=Untitled&", Run("/tmp/Jobs/").Link);
        }

        [Fact]
        public void ErrorPathsGiveTheirExitCodes()
        {
            Assert.Equal(2, Program.Main(new string[0]));
            Assert.Equal(3, Program.Main(new[] { "  " }));
            Assert.Equal(3, Program.Main(new[] { "--projectPath", "\"\"" }));

            string path = Environment.GetEnvironmentVariable("PATH");
            // An empty directory on PATH leaves xdg-open unresolvable; the finally block restores
            // PATH for later tests.
            Environment.SetEnvironmentVariable("PATH", Directory.CreateTempSubdirectory().FullName);
            try
            {
                Assert.Equal(10, Program.Main(new[] { "/tmp/Jobs/A.pr1" }));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
