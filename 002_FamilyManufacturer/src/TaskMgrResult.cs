namespace RebroLinkBimRv
{
    // タスクマネージャーへの結果（名前はパイプの通信文 "End|" + 名前 に使われる）
    public enum TaskMgrResult
    {
        OK,
        Pause,
        Cancel,
        /// <summary>
        /// Any reply other than OK, Pause or Cancel is taken as Error.
        /// </summary>
        Error
    }
}
