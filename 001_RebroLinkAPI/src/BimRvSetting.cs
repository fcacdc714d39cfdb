namespace RebroLinkBimRvCore
{
    /// <summary>
    /// BimRvの設定クラス
    /// </summary>
    public class BimRvSetting
    {
        /// <summary>
        /// プロジェクトテンプレートのフォルダ
        /// </summary>
        public static string ProjectTemplatesFolder;

        /// <summary>
        /// Static and uninitialized, so null until assigned; shared process-wide.
        /// </summary>
        public static string FamilyCacheFolder;
    }
}
