using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RebroLinkBimRv.Tests
{
    // Runs the built programs under Mono, as the README does.
    internal static class Programs
    {
        public static Process Start(string program, string arguments, string localApplicationData = null)
        {
            // The path is quoted so that a base directory with spaces still works.
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(TestFiles.BaseDirectory, program) + "\" " + arguments);
            // Mono treats file names without regard to case and accepts backslashes as separators.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (localApplicationData != null)
            {
                // Mono's folder for the user's local application data
                startInfo.EnvironmentVariables["XDG_DATA_HOME"] = localApplicationData;
            }
            // Redirecting output and setting environment variables both need UseShellExecute off.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            return Process.Start(startInfo);
        }

        public static int Run(string program, string arguments, string localApplicationData = null)
        {
            using (Process process = Start(program, arguments, localApplicationData))
            {
                Finish(process);
                return process.ExitCode;
            }
        }

        // runs the program beside the task-manager stand-in; gives all the lines the stand-in got
        public static string RunWithTaskManager(string pipeName, string answer, string program, string arguments)
        {
            using (Process taskManager = Start("TaskManager.exe", pipeName + " " + answer))
            {
                Assert.Equal(0, Run(program, arguments));
                return Finish(taskManager);
            }
        }

        // what the process printed, once it has ended (a process that hangs is killed and fails the test)
        private static string Finish(Process process)
        {
            // Output is read while waiting. Otherwise a full pipe could block the child until the
            // timeout.
            Task<string> output = process.StandardOutput.ReadToEndAsync();
            // The wait is two minutes.
            bool hasExited = process.WaitForExit(120000);
            if (!hasExited)
            {
                // The process is killed before the assert, so a hung process does not outlive the
                // test.
                process.Kill();
            }
            Assert.True(hasExited);
            return output.Result;
        }

        // the example files in a new folder
        public static string CopyExamples()
        {
            string folder = TestFiles.NewFolder();
            // Each test gets its own copy because the program writes beside its inputs.
            foreach (string file in Directory.GetFiles(Path.Combine(TestFiles.BaseDirectory, "examples")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }
    }
}
