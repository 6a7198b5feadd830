/// <summary>
/// Returns false for both Everyplay support checks when SystemUtil reports an Android API level
/// below 17; otherwise it asks the shared Everyplay instance.
/// </summary>
struct EveryplayUtil
{
    public static bool IsRecordingSupported()
    {
				// 愕然。Everyplayは16以下では対応していない。
				if (SystemUtil.AndroidAPILevel() < 17) {
						return false;
				}
				
        return Everyplay.SharedInstance.IsRecordingSupported();
    }

		public static bool IsSupported ()
		{
				// 愕然。Everyplayは16以下では対応していない。
				if (SystemUtil.AndroidAPILevel() < 17) {
						return false;
				}
				
				return Everyplay.SharedInstance.IsSupported ();
		}
}
