namespace Alsanor.Services.Core.Network
{
    /// <summary>
    /// Where the services' backend is reached: the game sets its own host and protocol before SBS.Init.
    /// </summary>
    public static class SbsNetworking
    {
        /// <summary>
        /// Both stay null until the game sets them.
        /// </summary>
        public static string REQUEST_HOST_DEFAULT;
        public static string REQUEST_PROTOCOL_DEFAULT;
    }
}
