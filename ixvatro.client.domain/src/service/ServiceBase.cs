/*
 * Base class for the client services. Each call builds a fresh RestSharp client for
 * DomainCache.BaseUrl, attaches the cached user token as a cookie, times and logs the response,
 * and turns transport errors into RestException. Execute<T> unwraps the server's BaseDTO envelope
 * and returns Data only when StatusCode equals DomainConst.OK. On a token-expired, token-invalid
 * or token-verified code it logs on again with the cached account and password and retries once.
 * Logon fetches the OCID and public key, RSA-encrypts the password, and on a non-empty token
 * stores the result in DomainCache, which later calls and UpdateToken read.
 */
using Newtonsoft.Json.Linq;
using NLog;
using ixvatro.client.domain.common;
using ixvatro.client.domain.model;
using ixvatro.client.domain.model.dto;
using ixvatro.client.domain.model.param;
using ixvatro.client.domain.parameter;
using ixvatro.component;
using RestSharp;
using System;
using System.Text;

namespace ixvatro.client.domain.service
{
    public abstract class ServiceBase
    {
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Must stay the same as PelrafenSerializer.DateFormatString, so that header dates and JSON
        /// dates use the same text.
        /// </summary>
        public const string DateFormatString = "yyyy-MM-ddTHH:mm:ssZ";
        public const string DefaultContentType = "application/json";

        /// <summary>
        /// A new client with an empty cookie container is made per call, so no cookies carry over
        /// between requests. The token travels only as the cookie each execute method adds.
        /// </summary>
        public RestClient GetRestClient()
        {
            return new RestClient(DomainCache.BaseUrl)
            {
                UserAgent = DomainConst.DesktopUserAgent,
                Timeout = DomainConst.Timeout,
                CookieContainer = new System.Net.CookieContainer(),
            };
        }

        /// <summary>
        /// Raw variant that returns the body text without checking the server status code, so
        /// callers look for DomainConst.OK in the text themselves. It throws RestException, with
        /// code "error500", only when RestSharp sets ErrorException.
        /// </summary>
        protected string Execute(IRestRequest request)
        {
            // With no cached logon, the request goes out without a token cookie, as for calls made
            // before the first logon.
            if(DomainCache.LogonDTO != null)
            {
                request.AddCookie(DomainConst.UserTokenKey, DomainCache.LogonDTO.UT);
            }
            var client = GetRestClient();
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            var response = client.Execute(request);
            watch.Stop();
            var log = new StringBuilder();
            log.Append("Url: ").Append(request.Resource).Append(", ");
            log.Append("ResponseStatus: ").Append(response.StatusCode.ToString()).Append(", ");  
            log.Append("ResponseContent: ").Append(response.Content.Trim());
            log.Append("Elapse：").AppendFormat("{0}ms ", watch.ElapsedMilliseconds.ToString()).Append(", ");
            logger.Debug(log.ToString());
            // A non-success HTTP status does not by itself set ErrorException in RestSharp, so
            // such a body is returned like any other.
            if (response.ErrorException != null)
            {
                const string message = "Call service fail! ";
                logger.Error(response.ErrorException, message + request.Resource);
                throw new RestException(message + request.Resource, response.ErrorException);
            }
            return response.Content;
        }

        /// <summary>
        /// Typed variant used by Execute&lt;T&gt;: RestSharp deserializes the body into T, and the
        /// per-call timeout replaces the client default. A failed deserialization also sets
        /// ErrorException and so throws RestException.
        /// </summary>
        private T ExecuteDo<T>(IRestRequest request, int timeout) where T : new()
        {
            if (DomainCache.LogonDTO != null)
            {
                request.AddCookie(DomainConst.UserTokenKey, DomainCache.LogonDTO.UT);
            }
            var client = GetRestClient();
            client.Timeout = timeout;
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            var response = client.Execute<T>(request);
            watch.Stop();
            var log = new StringBuilder();
            log.Append("Url: ").Append(request.Resource).Append(", ");
            log.Append("ResponseStatus: ").Append(response.StatusCode.ToString()).Append(", ");
            log.Append("ResponseContent: ").Append(response.Content.Trim());
            log.Append("Elapse：").AppendFormat("{0}ms ", watch.ElapsedMilliseconds.ToString()).Append(", ");
            logger.Debug(log.ToString());
            if (response.ErrorException != null)
            {
                const string message = "Call service fail! ";
                logger.Error(response.ErrorException, message + request.Resource);
                throw new RestException(message + request.Resource, response.ErrorException);
            }
            return response.Data;
        }

        /// <summary>
        /// Every typed call goes through here. For example, a body with code errorTokenExpired
        /// triggers Logon with DomainCache.LogonDTO's Account and PWD; if the new token is
        /// non-empty, the request is sent again, and an OK on that second try returns its Data. Any
        /// other non-OK code, or a failed retry, throws RestException carrying the server's code.
        /// </summary>
        protected T Execute<T>(IRestRequest request, int timeout = DomainConst.Timeout) where T : new()
        {
            var response = ExecuteDo<BaseDTO<T>>(request, timeout);
            if (response.StatusCode == DomainConst.OK)
            {
                return response.Data;
            }
            else
            {
                var message = "后台服务返回错误，错误码：" + response.StatusCode + " ";
                // The condition short-circuits, so Logon runs only for the three token codes. A
                // successful Logon replaces DomainCache.LogonDTO, so the cookie added next carries
                // the new token.
                if ((response.StatusCode == "errorTokenExpired" || response.StatusCode == "errorTokenInvalid" || response.StatusCode == "errorTokenVerified") && Logon(DomainCache.LogonDTO.Account, DomainCache.LogonDTO.PWD).UT.Length > 0)
                {
                    request.AddCookie(DomainConst.UserTokenKey, DomainCache.LogonDTO.UT);
                    response = ExecuteDo<BaseDTO<T>>(request, timeout);
                    if (response.StatusCode == DomainConst.OK)
                    {
                        return response.Data;
                    }
                }
                // After a retry, response holds the second reply, so this check and the thrown
                // code reflect the latest response.
                if(response.StatusCode == "errorRestrictIP")
                {
                    message = "用户的 IP 被限制登录，请联系管理员！ 错误码：" + response.StatusCode;
                }
                logger.Error(message);
                // Code is the server's status code here, which separates server refusals from
                // transport failures, whose Code is "error500".
                throw new RestException(message, response.StatusCode, null);
            }
        }        

        /// <summary>
        /// 获取公钥
        /// </summary>
        /// <returns></returns>
        public string GetPublicKey()
        {
            // Like the other getters below, this unwraps the envelope through Execute<T> and
            // returns one member, so a non-OK status throws instead of returning null.
            var request = RequestBuilder.GetRequest(BaseServiceUrl.PublicKey);
            return Execute<PublicKeyDTO>(request, DomainConst.Timeout).publicKey;
        }

        public string GetVersion()
        {
            var request = RequestBuilder.GetRequest(BaseServiceUrl.Version);
            return Execute<VersionDTO>(request, DomainConst.Timeout).version;
        }

        /// <summary>
        /// 获取OCID
        /// </summary>
        /// <returns></returns>
        public string GetOCID()
        {
            var request = RequestBuilder.GetRequest(BaseServiceUrl.GetOCID);
            return Execute<OCIDDTO>(request, DomainConst.Timeout).ocid;
        }

        public string GetUnsupportType()
        {
            var request = RequestBuilder.GetRequest(BaseServiceUrl.GetUnsupportType);
            return Execute<UnsupportTypeDTO>(request, DomainConst.Timeout).unsupportType;
        }

        public StorageServer GetStorageServer()
        {
            var request = RequestBuilder.GetRequest(BaseServiceUrl.GetStorageServer);
            return Execute<StorageServer>(request, DomainConst.Timeout);
        }

        #region Api路径
        private class BaseServiceUrl
        {
            public static readonly string PublicKey = "/getpublickey";
            public static readonly string Version = "/version";
            public static readonly string GetOCID = "/getocid";
            public static readonly string Login = "/os/login";
            public static readonly string Logout = "/os/logout";
            public static readonly string UpdateToken = "/os/prolongtoken";
            public static readonly string VerifyDynamicPwd = "/os/verifydynamicpwd ";
            public static readonly string GetUnsupportType = "/unsupporttype";
            public static readonly string GetStorageServer = "/getstorageserver";
        }
        #endregion

        /// <summary>
        /// Needs two round trips before the login call: the password is RSA-encrypted with the
        /// fetched public key. The OCID is sent both in the body and as an "ocid" cookie, and the
        /// same ciphertext fills both Password and LDAPPassword.
        /// </summary>
        public LogonDTO Logon(string account, string password)
        {
            //获取OCID
            var ocid = GetOCID();
            var publickey = GetPublicKey();
            //获取时间戳
            DateTime clientTime = DateTime.Now;
            string pwd = Security.RSAEncrypt(password, publickey);
            var param = new LogonParam
            {
                Account = account,
                Agent = "pelrafen_desktop",
                ClientTime = clientTime,
                LDAPPassword = pwd,
                Password = pwd,
                OCID = ocid
            };
            logger.Debug("Logon Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(BaseServiceUrl.Login, param);
            request.AddCookie("ocid", ocid); 
            var response = Execute<LogonDTO>(request, DomainConst.Timeout);
            //如果token不为空，表示登录成功，则更新缓存
            if (response.UT.Length > 0)
            {
                response.PWD = password;
                response.UpdateTime = DateTime.Now;
                DomainCache.LogonDTO = response;
                DomainCache.PublicKey = publickey;
            }
            return response;
        }

        public string Logout()
        {
            // Posts an envelope whose Data is an empty string and returns the raw body without
            // checking its status.
            var request = RequestBuilder.PostRequest<String>(BaseServiceUrl.Logout, "");
            return Execute(request);
        }

        /// <summary>
        /// Unlike Logon, fetches no new key or OCID; it reuses DomainCache.PublicKey and the cached
        /// account and password, so a successful Logon must come first. Password is the RSA of
        /// Security.EncryptPassword(password), while LDAPPassword is the RSA of the plain password.
        /// </summary>
        public bool UpdateToken()
        {
            var account = DomainCache.LogonDTO.Account;
            var password = DomainCache.LogonDTO.PWD;
            var publickey = DomainCache.PublicKey;
            //获取时间戳
            DateTime clientTime = DateTime.Now;
            var param = new LogonParam
            {
                Account = account,
                Agent = "pelrafen_desktop",
                ClientTime = clientTime,
                LDAPPassword = Security.RSAEncrypt(password, publickey),
                Password = Security.RSAEncrypt(Security.EncryptPassword(password), publickey)
            };
            logger.Debug("UpdateToken Params: " + param.ToJson());
            var request = RequestBuilder.PostRequest(BaseServiceUrl.UpdateToken, param);
            var response = Execute(request);
            // Success means the OK code appears anywhere in the raw text. Only the cached
            // UpdateTime changes; the stored token is left as is.
            if(response.Contains(DomainConst.OK))
            {
                DomainCache.LogonDTO.UpdateTime = DateTime.Now;
                logger.Debug("update token OK! ");
                return true;
            }
            logger.Debug("update token fail! ");
            return false;
        }

        public bool VerifyDynamicPassword(string password)
        {
            var timestamp = DateHelper.ToTimestamp(DateTime.Now);
            var encryptedPassword = Security.RSAEncrypt(password, DomainCache.PublicKey);
            // An anonymous object works as the body because PostRequest is generic and the
            // serializer accepts any type. The password is RSA-encrypted with the cached public
            // key.
            var param = new
            {
                token = encryptedPassword,
                timer = timestamp
            };
            var request = RequestBuilder.PostRequest(BaseServiceUrl.VerifyDynamicPwd, param);
            var response = Execute(request);
            // An empty body, or any status other than OK, gives false.
            if (!string.IsNullOrEmpty(response))
            {
                var json = JObject.Parse(response);
                var statusCode = json["statusCode"].ToString();
                if (statusCode == DomainConst.OK)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
