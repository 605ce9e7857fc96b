// The bundle's build number as the build writes it (shown on the retry-connection popup).
public static class Bundle
{
    /// <summary>
    /// Copied once at type initialization. Later changes to MetaData.buildNumber do not reach it.
    /// </summary>
    public static int build = MetaData.buildNumber;
}
