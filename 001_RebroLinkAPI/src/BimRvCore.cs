/*
 * Starts and stops the native engine. Initialize stores the service pointer that every database
 * copies at construction and then fills the enum lookup tables; Uninitialize hands that pointer
 * back to the engine.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace RebroLinkBimRvCore
{
    public class BimRvCore
    {
        private static bool isInitialized = false;

        // エンジンのサービス
        internal static unsafe OdBmHostAppServices* SVCS;

        // エンジンと列挙型の表を初期化します。
        public static unsafe void Initialize()
        {
            // Repeated calls do nothing until Uninitialize clears the flag.
            if (isInitialized == true)
            {
                return;
            }
            SVCS = Module1.odrxInitialize();
            BimRvEnumUtils.Initialize();
            RevitEnum.ParameterTypeUtils.Initialize();
            RevitEnum.BuiltInParameterGroupUtils.Initialize();
            isInitialized = true;
        }

        // エンジンを終了します。
        public static unsafe void Uninitialize()
        {
            if (isInitialized == false)
            {
                return;
            }
            Module1.odrxUninitialize(SVCS);
            SVCS = null;
            isInitialized = false;
        }
    }
}
