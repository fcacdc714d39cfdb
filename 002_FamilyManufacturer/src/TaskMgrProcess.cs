/*
 * Reports progress to a controlling process over a named pipe using a line-based text protocol.
 * Each request is one or more lines of the form Command|field|..., each flushed, followed by
 * reading exactly one reply line. The reply OK lets work continue; any other reply cancels
 * CancelTokenSource and is mapped to Pause, Cancel or Error. In stand-alone mode every request
 * returns OK without any I/O, and End does nothing. One Initialize overload must run first because
 * it creates CancelTokenSource, and End comes last because it closes the pipe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;

namespace RebroLinkBimRv
{
    public class TaskMgrProcess
    {
        private static NamedPipeClientStream pipeClient;
        private static StreamReader processReader;
        private static StreamWriter processWriter;
        /// <summary>
        /// False unless the parameterless Initialize ran; the pipe overload leaves it unchanged.
        /// </summary>
        private static bool IsIndependentProcess;

        /// <summary>
        /// Cancelled on the first non-OK reply and never reset, so a Pause also leaves it cancelled
        /// for the rest of the run.
        /// </summary>
        public static CancellationTokenSource CancelTokenSource;

        static TaskMgrProcess()
        {

        }

        public static bool Initialize()
        {
            CancelTokenSource = new CancellationTokenSource();
            IsIndependentProcess = true;
            return true;
        }

        public static bool Initialize(string pipeName)
        {
            CancelTokenSource = new CancellationTokenSource();
            try
            {
                pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                // Connect without a timeout waits until the server end is available. If
                // construction or connection throws, the method returns false, and later sends
                // return Error because the pipe is null or not connected.
                pipeClient.Connect();
                processReader = new StreamReader(pipeClient);
                processWriter = new StreamWriter(pipeClient);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private static TaskMgrResult SendMessage(string message)
        {
            return TaskMgrProcess.SendMessages(new string[] { message });
        }

        private static TaskMgrResult SendMessages(string[] messages)
        {
            if (IsIndependentProcess)
            {
                return TaskMgrResult.OK;
            }

            if (pipeClient != null && pipeClient.IsConnected)
            {
                try
                {
                    foreach (string message in messages)
                    {
                        processWriter.WriteLine(message);
                        processWriter.Flush();
                    }
                    // One reply covers the whole batch, however many lines were sent.
                    string res = processReader.ReadLine();
                    if (res == "OK")
                    {
                        return TaskMgrResult.OK;
                    }
                    else
                    {
                        CancelTokenSource.Cancel();
                        if (res == "Pause")
                        {
                            return TaskMgrResult.Pause;
                        }
                        else if (res == "Cancel")
                        {
                            return TaskMgrResult.Cancel;
                        }
                        else
                        {
                            return TaskMgrResult.Error;
                        }
                    }
                }
                catch (Exception)
                {
                    return TaskMgrResult.Error;
                }
            }
            else
            {
                return TaskMgrResult.Error;
            }
        }

        public static TaskMgrResult SetProgressValue(int value)
        {
            // For example, a value of 42 is sent as SetProgressValue|42.
            string message = "SetProgressValue|" + value.ToString();
            return TaskMgrProcess.SendMessage(message);
        }

        public static TaskMgrResult SetFinishedManufacturer(string partsGuid)
        {
            // The GUID string is sent unchanged after the ManufacturerFamily prefix;
            // SetSkippedManufacturer below uses the same shape with SkipFamily.
            string message = "ManufacturerFamily|" + partsGuid;
            return TaskMgrProcess.SendMessage(message);
        }

        public static TaskMgrResult SetSkippedManufacturer(string partsGuid)
        {
            string message = "SkipFamily|" + partsGuid;
            return TaskMgrProcess.SendMessage(message);
        }

        public static TaskMgrResult SetFinishedReadLinkFile()
        {
            string message = "SetFinishedReadLinkFile";
            return TaskMgrProcess.SendMessage(message);
        }

        // 進行区間を登録する（区間の数の行と区間ごとの行を送り、応答は一つ）
        public static TaskMgrResult RegisterSectionInfos(List<TaskMgrSectionInfo> sectionInfos)
        {
            List<string> messages = new List<string>();
            messages.Add("RegisterSectionInfos|" + sectionInfos.Count.ToString());
            foreach (TaskMgrSectionInfo sectionInfo in sectionInfos)
            {
                // Booleans are written by ToString as True or False, for example
                // SectionInfo|Reading the RebroLink file|%|100|False|True.
                messages.Add("SectionInfo|" + sectionInfo.Message + "|" + sectionInfo.Extension + "|" + sectionInfo.Maximum.ToString() + "|" + sectionInfo.IsStep.ToString() + "|" + sectionInfo.IsCancelable.ToString());
            }
            return TaskMgrProcess.SendMessages(messages.ToArray());
        }

        public static TaskMgrResult SetProgressSection(int sectionIndex, int maximum)
        {
            string message = "SetProgressSection|" + sectionIndex.ToString() + "|" + maximum.ToString();
            return TaskMgrProcess.SendMessage(message);
        }

        public static TaskMgrResult ProgressPerformStep()
        {
            string message = "ProgressPerformStep";
            return TaskMgrProcess.SendMessage(message);
        }

        public static void End(TaskMgrResult result)
        {
            if (!IsIndependentProcess)
            {
                if (pipeClient != null && pipeClient.IsConnected)
                {
                    try
                    {
                        // The enum name of the result is sent, for example End|Cancel. The reply
                        // line is read and discarded, errors are ignored, and the pipe is closed
                        // in every case once it was connected.
                        processWriter.WriteLine("End|" + result.ToString());
                        processWriter.Flush();
                        processReader.ReadLine();
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        pipeClient.Close();
                    }
                }
            }

        }

    }
}
