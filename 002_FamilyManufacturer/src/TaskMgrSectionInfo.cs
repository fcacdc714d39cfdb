/*
 * Holds one progress section's settings as public fields, which the constructor fills but any
 * caller may still change later.
 */
namespace RebroLinkBimRv
{
    // タスクマネージャーに登録する進行区間の情報
    public class TaskMgrSectionInfo
    {
        // 区間のメッセージ
        public string Message;
        // 進行値に付ける文字
        public string Extension;
        // 進行の最大値（0 は区間の開始時に SetProgressSection で指定）
        public int Maximum;
        // ProgressPerformStep で一つずつ進める区間か
        public bool IsStep;
        // 中断できる区間か
        public bool IsCancelable;

        /// <summary>
        /// Stores each argument unchanged, with no checks: null text or a negative maximum is kept
        /// as given.
        /// </summary>
        public TaskMgrSectionInfo(string message, string extension, int maximum, bool isStep, bool isCancelable)
        {
            Message = message;
            Extension = extension;
            Maximum = maximum;
            IsStep = isStep;
            IsCancelable = isCancelable;
        }
    }
}
