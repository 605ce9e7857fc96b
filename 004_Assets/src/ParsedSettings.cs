/// <summary>
/// User settings; the nullable cellular flag keeps unset apart from false.
/// </summary>
public class ParsedSettings
{
	public int clientLogVerbosity;
	public bool? allowCellularAssetBundleDownload;
	public string matchedLocale;
}
