/*
 * Runs the native transaction start, commit and rollback calls between log writes. Also turns an
 * engine result into a success flag, logging any failure.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Geometries;

    public class BimRvBmUtils
    {
        internal static unsafe void TransactionStart(OdBmTransaction* transaction)
        {
            // The status is written without a newline so that "OK!" lands on the same log line
            // once the call returns; if the call throws, the line is left without it.
            ExportLogger.Write("Transaction start ... ");
            Module1.startTransaction(transaction);
            ExportLogger.WriteLine("OK!");
        }

        internal static unsafe void TransactionCommit(OdBmTransaction* transaction)
        {
            ExportLogger.Write("Transaction commit ... ");
            Module1.commitTransaction(transaction);
            ExportLogger.WriteLine("OK!");
        }

        internal static unsafe void TransactionRollBack(OdBmTransaction* transaction)
        {
            ExportLogger.Write("Transaction rollback... ");
            Module1.rollbackTransaction(transaction);
            ExportLogger.WriteLine("OK!");
        }

        // エンジンの結果を判定し、失敗をログに残します。
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static bool IsOk(OdResult result)
        {
            // For example, a failing result writes "Failed: " plus its name and returns false,
            // while eOk writes nothing and returns true.
            if (result != OdResult.eOk)
            {
                ExportLogger.WriteLine("Failed: " + BimRvEnumUtils.ToString(result));
            }
            return result == OdResult.eOk;
        }
    }
}
