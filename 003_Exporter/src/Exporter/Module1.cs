/// <summary>
/// Parses the command line into input and output paths, export settings, a display language and
/// process flags, then runs one export. Main sets the template folder, starts the task manager
/// process and an optional log, and initializes the core. It then runs RvtSave, and uninitializes
/// and reports the result whether or not RvtSave throws. The exit code is 1 only when the arguments
/// give no input path; otherwise it is 0 and the outcome goes to TaskMgrProcess.End.
/// </summary>
internal class Module1
{
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetArgs(
        string[] args,
        ref string inputFilePath,
        ref string outputFilePath,
        RebroLinkBimRv.RvtExportSettings exportSettings,
        ref bool isIndependentProcess,
        ref bool isOutputLogFile)
    {
        isIndependentProcess = false;
        isOutputLogFile = false;
        // Only the input path is reset here; the output path and the settings keep what the caller
        // passed unless an argument replaces them.
        inputFilePath = null;
        // Arguments that match no option are skipped, and a repeated option overwrites the earlier
        // value, so the last language flag wins.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-i")
            {
                // -i needs two following values, input then output; for {"-i", "a.rvt"} i is 0 and
                // 0 + 2 >= 2, so parsing fails.
                if (i + 2 >= args.Length)
                {
                    return false;
                }
                inputFilePath = args[++i];
                outputFilePath = args[++i];
            }
            else if (args[i] == "-prefix")
            {
                if (i + 1 >= args.Length)
                {
                    return false;
                }
                exportSettings.ParameterPrefix = args[++i];
            }
            else if (args[i] == "/JP")
            {
                RebroLinkBimRv.LanguageText.CurrentLanguageType = RebroLinkBimRv.LanguageType.JP;
            }
            else if (args[i] == "/CN")
            {
                RebroLinkBimRv.LanguageText.CurrentLanguageType = RebroLinkBimRv.LanguageType.CN;
            }
            else if (args[i] == "/EN")
            {
                RebroLinkBimRv.LanguageText.CurrentLanguageType = RebroLinkBimRv.LanguageType.EN;
            }
            else if (args[i] == "-ip")
            {
                isIndependentProcess = true;
            }
            else if (args[i] == "-log")
            {
                isOutputLogFile = true;
            }
            else if (args[i] == "-mesh")
            {
                exportSettings.IsGeometryConvertToForm = false;
            }
            else if (args[i] == "-serial")
            {
                exportSettings.DebugSerialTask = true;
            }
        }
        // Succeeds only if some -i gave a non-empty input path.
        return !string.IsNullOrEmpty(inputFilePath);
    }

    [System.STAThread]
    private static int Main(string[] args)
    {
        RebroLinkBimRvCore.BimRvSetting.ProjectTemplatesFolder
             = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location)
            .FullName + "\\Templates\\";
        string inputFilePath = null;
        string outputFilePath = null;
        RebroLinkBimRv.RvtExportSettings exportSettings = new RebroLinkBimRv.RvtExportSettings();
        bool isIndependentProcess = false;
        bool isOutputLogFile = false;
        if (!GetArgs(args, ref inputFilePath, ref outputFilePath, exportSettings, ref isIndependentProcess, ref isOutputLogFile))
        {
            return 1;
        }

        // For an output path such as C:\out\model.rvt this gives model, which is passed to the
        // task manager and put in the log title.
        string outputName = System.IO.Path.GetFileNameWithoutExtension(outputFilePath);
        if (isIndependentProcess)
        {
            RebroLinkBimRv.TaskMgrProcess.Initialize();
        }
        else
        {
            RebroLinkBimRv.TaskMgrProcess.Initialize(outputName);
        }
        if (isOutputLogFile)
        {
            RebroLinkBimRvCore.ExportLogger.Initialize("Revit出力ログ[" + outputName + "]");
        }
        RebroLinkBimRvCore.BimRvCore.Initialize();
        // Starts as Error so that an exception from RvtSave is reported to TaskMgrProcess.End as a
        // failure.
        RebroLinkBimRv.TaskMgrResult taskMgrResult = RebroLinkBimRv.TaskMgrResult.Error;
        try
        {
            taskMgrResult = new RebroLinkBimRv.RvtExportFile(exportSettings).RvtSave(inputFilePath, outputFilePath);
        }
        catch (System.Exception ex)
        {
            RebroLinkBimRvCore.ExportLogger.WriteLine(ex.Message);
        }

        // Runs after the catch, so cleanup and the result report happen even when the export
        // threw.
        RebroLinkBimRvCore.BimRvCore.Uninitialize();
        RebroLinkBimRv.TaskMgrProcess.End(taskMgrResult);
        return 0;
    }
}
