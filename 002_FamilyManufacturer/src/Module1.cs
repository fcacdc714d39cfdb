/// <summary>
/// Command-line entry point that turns a RebroLink export into Revit family files. It parses the
/// arguments, connects to the calling process's progress pipe or runs stand-alone, sets the
/// template and family cache folders, and hands the work to FamilyManufacturer.RfaSave. The
/// language switch is applied while the arguments are parsed, before any localized text is read.
/// Core services are initialized before the save and uninitialized after it, and the outcome is
/// reported through TaskMgrProcess.End rather than the exit code.
/// </summary>
internal class Module1
{
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetArgs(
        string[] args,
        ref string inputFilePath,
        ref string manufacturerTargetFilePath,
        ref string manufacturerMappingSettingsFilePath,
        ref string manufacturerParameterSettingsFilePath,
        ref bool isIndependentProcess,
        ref bool isOutputLogFile,
        ref bool isNotSkipCreate)
    {
        // Flags and the input path are reset here, but the three other paths keep the caller's
        // values unless a -i group supplies them. Success depends only on the input path.
        isIndependentProcess = false;
        isOutputLogFile = false;
        isNotSkipCreate = false;
        inputFilePath = null;
        int i = 0;
        if (0 < args.Length)
        {
            while (true)
            {
                // -i consumes the next four arguments in order: input, target, mapping settings
                // and parameter settings, and parsing fails at once if any is missing. For
                // example, -i a.rlk b.txt m.xml p.xml /JP leaves i on p.xml, and the shared
                // increment below moves it to /JP. A repeated -i overwrites the earlier group.
                if (args[i] == "-i")
                {
                    i++;
                    if (i >= args.Length)
                    {
                        return false;
                    }
                    inputFilePath = args[i];
                    i++;
                    if (i >= args.Length)
                    {
                        return false;
                    }
                    manufacturerTargetFilePath = args[i];
                    i++;
                    if (i >= args.Length)
                    {
                        return false;
                    }
                    manufacturerMappingSettingsFilePath = args[i];
                    i++;
                    if (i >= args.Length)
                    {
                        return false;
                    }
                    manufacturerParameterSettingsFilePath = args[i];
                }
                else if (args[i].StartsWith("/"))
                {
                    // Slash options other than /JP, /CN and /EN are accepted and ignored, as are
                    // unrecognized arguments without a slash.
                    if (args[i] == "/JP")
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
                }
                else if (args[i] == "-ip")
                {
                    isIndependentProcess = true;
                }
                else if (args[i] == "-log")
                {
                    isOutputLogFile = true;
                }
                else if (args[i] == "-notskip")
                {
                    isNotSkipCreate = true;
                }
                i++;
                if (i >= args.Length)
                {
                    break;
                }
            }
        }
        if (!string.IsNullOrEmpty(inputFilePath))
        {
            return true;
        }
        return false;
    }

    [System.STAThread]
    private static int Main(string[] args)
    {
        return main(args);
    }

    [System.STAThread]
    internal static int main(string[] args)
    {
        string manufacturerTargetFilePath;
        string inputFilePath = null;
        manufacturerTargetFilePath = null;
        RebroLinkBimRvCore.BimRvSetting.ProjectTemplatesFolder
             = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location)
            .FullName + "\\Templates\\";
        inputFilePath = null;
        manufacturerTargetFilePath = "";
        string manufacturerMappingSettingsFilePath = "";
        string manufacturerParameterSettingsFilePath = "";
        bool isIndependentProcess = false;
        bool isOutputLogFile = false;
        bool isNotSkipCreate = false;
        if (!GetArgs(args, ref inputFilePath, ref manufacturerTargetFilePath, ref manufacturerMappingSettingsFilePath,
                ref manufacturerParameterSettingsFilePath, ref isIndependentProcess, ref isOutputLogFile,
                ref isNotSkipCreate))
        {
            // Only an argument error gives exit code 1; every other run returns 0, including one
            // where RfaSave throws.
            return 1;
        }
        string inputFileName = System.IO.Path.GetFileNameWithoutExtension(inputFilePath);
        // The pipe name is the target file name without its extension, so a target of All connects
        // to a pipe named All.
        string pipeName = System.IO.Path.GetFileNameWithoutExtension(manufacturerTargetFilePath);

        if (isIndependentProcess)
        {
            RebroLinkBimRv.TaskMgrProcess.Initialize();
        }
        else
        {
            RebroLinkBimRv.TaskMgrProcess.Initialize(pipeName);
        }
        if (isOutputLogFile)
        {
            RebroLinkBimRvCore.ExportLogger.Initialize("Revit出力ログ[" + System.IO.Path.GetFileNameWithoutExtension(manufacturerTargetFilePath) + "]");
        }
        RebroLinkBimRvCore.BimRvCore.Initialize();
        // The input's extension is replaced in the same folder: C:\w\job.rlk gives
        // C:\w\job.RebroLinkToRevit.
        string filePath = System.IO.Path.GetDirectoryName(inputFilePath) + "\\"
            + inputFileName + ".RebroLinkToRevit";
        RebroLinkBimRv.TaskMgrResult taskMgrResult = RebroLinkBimRv.TaskMgrResult.Error;
        // The literal target All uses a shared Working folder under local application data; any
        // other target keeps its family cache beside the target file. CreateDirectory below does
        // nothing if the folder already exists.
        if (manufacturerTargetFilePath == "All")
        {
            RebroLinkBimRvCore.BimRvSetting.FamilyCacheFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "RebroLinkBimRv", "Working");
        }
        else
        {
            RebroLinkBimRvCore.BimRvSetting.FamilyCacheFolder = System.IO.Path.GetDirectoryName(manufacturerTargetFilePath);
        }
        System.IO.Directory.CreateDirectory(RebroLinkBimRvCore.BimRvSetting.FamilyCacheFolder);
        try
        {
            taskMgrResult
                 = new RebroLinkBimRv.FamilyManufacturer()
                .RfaSave(filePath,
                    manufacturerTargetFilePath,
                    manufacturerMappingSettingsFilePath,
                    manufacturerParameterSettingsFilePath,
                    isNotSkipCreate);
        }
        catch (System.Exception ex)
        {
            // The exception is only logged. taskMgrResult stays Error, so End reports Error to the
            // pipe, and the uninitialize and End calls below still run.
            RebroLinkBimRvCore.ExportLogger.WriteLine(ex.Message);
        }

        RebroLinkBimRvCore.BimRvCore.Uninitialize();
        RebroLinkBimRv.TaskMgrProcess.End(taskMgrResult);
        return 0;
    }
}
