/*
 * Keeps the process-wide UI language, applies a matching font and autoscale base to Windows Forms
 * containers, and returns progress-window texts in that language. The language is set from the
 * command line before any lookup. SetupDefaultFont builds its font on the first call and caches
 * it. Changing the language later therefore changes the strings returned by RvtExportFile but not
 * the font already chosen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RebroLinkBimRv
{
    public class LanguageText
    {
        /// <summary>
        /// Built lazily by SetupDefaultFont and reused by every later call; it stays null while the
        /// language matches none of the switch cases.
        /// </summary>
        private static Font defaultFont = null;
        private static SizeF autoScaleDimensions;
        private static LanguageType currentLanguageType;
        public static LanguageType CurrentLanguageType
        {
            get { return currentLanguageType; }
            set
            {
                currentLanguageType = value;
            }
        }
        public static void SetupDefaultFont(ContainerControl containerControl)
        {
            if (defaultFont == null)
            {
                switch (currentLanguageType)
                {
                    case LanguageType.EN:
                        autoScaleDimensions = new SizeF(6F, 13F);
                        defaultFont = new Font("Microsoft San Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
                        break;
                    case LanguageType.JP:
                        autoScaleDimensions = new SizeF(6F, 12F);
                        defaultFont = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, 128);
                        break;
                    case LanguageType.CN:
                        autoScaleDimensions = new SizeF(6F, 12F);
                        defaultFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
                        break;

                }
            }

            // The mode is switched to None while the base dimensions and font are assigned, so
            // autoscaling does not act on them in between. The caller's mode is then put back.
            var autoScaleMode = containerControl.AutoScaleMode;
            containerControl.AutoScaleMode = AutoScaleMode.None;
            containerControl.AutoScaleDimensions = autoScaleDimensions;
            containerControl.Font = defaultFont;
            containerControl.AutoScaleMode = autoScaleMode;
        }



        public class RvtExportFile
        {
            public static string TaskMessage01 { get { return Text("Reading the RebroLink file", "RebroLink ファイルを読み込んでいます", "正在读取 RebroLink 文件"); } }
            public static string TaskMessage02 { get { return Text("Creating the Revit elements", "Revit の要素を作成しています", "正在创建 Revit 图元"); } }
            public static string TaskMessage03 { get { return Text("Saving the Revit project", "Revit プロジェクトを保存しています", "正在保存 Revit 项目"); } }
            public static string TaskMessage04 { get { return Text("Finishing", "終了しています", "正在结束"); } }
            public static string TaskExtension01 { get { return "%"; } }
            public static string TaskExtension02 { get { return Text(" items", " 件", " 个"); } }
            public static string TaskExtension03 { get { return ""; } }

            /// <summary>
            /// Picks one of the three literals by the current language on each call; EN, and any
            /// value other than JP or CN, falls to the English text.
            /// </summary>
            private static string Text(string en, string jp, string cn)
            {
                switch (currentLanguageType)
                {
                    case LanguageType.JP:
                        return jp;
                    case LanguageType.CN:
                        return cn;
                    default:
                        return en;
                }
            }
        }
    }


}
