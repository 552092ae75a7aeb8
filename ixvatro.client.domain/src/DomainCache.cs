using ixvatro.client.domain.model.dto;

namespace ixvatro.client.domain
{
    /// <summary>
    /// Process-wide state of the client library: the server address and the current logon.
    /// </summary>
    public static class DomainCache
    {
        /// <summary>
        /// "http://host:port"; every service path is relative to it.
        /// </summary>
        public static string BaseUrl { get; set; }

        public static LogonDTO LogonDTO { get; set; }

        /// <summary>
        /// The server's public key as fetched at logon, Base64 DER.
        /// </summary>
        public static string PublicKey { get; set; }
    }
}
