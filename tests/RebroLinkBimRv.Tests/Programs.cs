using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RebroLinkBimRv.Tests
{
    // Runs the built programs under Mono, as the README does.
    internal static class Programs
    {
        public static Process Start(string program, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(TestFiles.BaseDirectory, program) + "\" " + arguments);
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            return Process.Start(startInfo);
        }

        public static int Run(string program, string arguments)
        {
            using (Process process = Start(program, arguments))
            {
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000));
                return process.ExitCode;
            }
        }

        // runs the program beside the task-manager stand-in; gives all the lines the stand-in got
        public static string RunWithTaskManager(string pipeName, string answer, string program, string arguments)
        {
            using (Process taskManager = Start("TaskManager.exe", pipeName + " " + answer))
            {
                Thread.Sleep(500);
                Assert.Equal(0, Run(program, arguments));
                string lines = taskManager.StandardOutput.ReadToEnd();
                Assert.True(taskManager.WaitForExit(120000));
                return lines;
            }
        }

        // the example files in a new folder
        public static string CopyExamples()
        {
            string folder = TestFiles.NewFolder();
            foreach (string file in Directory.GetFiles(Path.Combine(TestFiles.BaseDirectory, "examples")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }
    }
}
