namespace ixvatro.client.domain
{
    /// <summary>
    /// Fixed values shared by the service calls.
    /// </summary>
    public static class DomainConst
    {
        public const string OK = "OK";
        /// <summary>
        /// Name of the cookie that carries the logon token.
        /// </summary>
        public const string UserTokenKey = "pelrafen_ut";
        public const string DesktopUserAgent = "pelrafen_desktop";
        /// <summary>
        /// Request timeout in milliseconds.
        /// </summary>
        public const int Timeout = 60000;
        public const string RangeKey = "Range";
    }
}
