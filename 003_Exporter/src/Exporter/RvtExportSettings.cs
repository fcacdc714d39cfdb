namespace RebroLinkBimRv
{
	//--------------------------------------------------------------------------------
	// 「rvt」出力の設定
	public class RvtExportSettings
	{
		// プロジェクトパラメータ名の接頭辞
		public string ParameterPrefix = "";

		// 図形を作業スレッドでなく順に作成する（デバッグ用）
		public bool DebugSerialTask;

		// ソリッドをフォームにする（false ではメッシュにする）
		public bool IsGeometryConvertToForm = true;
	}
}
