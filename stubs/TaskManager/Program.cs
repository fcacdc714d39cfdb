// Stand-in for the task-manager program at the other end of the programs' named pipe, which can't be had.
// TaskManager.exe <pipeName> [<Pause|Cancel> <n>]: serves the pipe, prints every line it gets, answers OK to
// each request (or the given word to the n-th), and ends after End|... A request is one line, but for the
// section list (RegisterSectionInfos|<count> and a line for each section).
using System;
using System.IO;
using System.IO.Pipes;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 1 && args.Length != 3)
        {
            Console.Error.WriteLine("usage: TaskManager.exe <pipeName> [<Pause|Cancel> <n>]");
            return 1;
        }
        int answerAt = args.Length == 3 ? int.Parse(args[2]) : 0;
        using (NamedPipeServerStream pipe = new NamedPipeServerStream(args[0], PipeDirection.InOut))
        {
            pipe.WaitForConnection();
            StreamReader reader = new StreamReader(pipe);
            StreamWriter writer = new StreamWriter(pipe);
            int request = 0;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Console.WriteLine(line);
                // the section list is one request: its count, then a line for each section
                if (line.StartsWith("RegisterSectionInfos|"))
                {
                    for (int i = int.Parse(line.Substring(line.IndexOf('|') + 1)); i > 0; i--)
                    {
                        Console.WriteLine(reader.ReadLine());
                    }
                }
                request++;
                writer.WriteLine(request == answerAt ? args[1] : "OK");
                writer.Flush();
                if (line.StartsWith("End|"))
                {
                    break;
                }
            }
        }
        return 0;
    }
}
