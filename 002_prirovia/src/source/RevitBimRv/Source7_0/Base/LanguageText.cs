using System.Drawing;
using System.Windows.Forms;

namespace RebroLinkBimRv
{
    public class LanguageText
    {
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

            var autoScaleMode = containerControl.AutoScaleMode;
            containerControl.AutoScaleMode = AutoScaleMode.None;
            containerControl.AutoScaleDimensions = autoScaleDimensions;
            containerControl.Font = defaultFont;
            containerControl.AutoScaleMode = autoScaleMode;
        }



        public class BimRvExportFile
        {
        }
    }


}
