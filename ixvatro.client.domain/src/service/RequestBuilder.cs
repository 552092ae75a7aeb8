/*
 * Builds RestSharp requests for the services, and both builders reject a blank resource with
 * ArgumentNullException. GET requests carry only the resource path plus any extra parameters. POST
 * requests wrap the body in a BaseParam envelope stamped with the client time, the async flag and
 * language "zh", then serialize it as JSON through PelrafenSerializer. Neither builder adds the
 * token cookie; ServiceBase's execute methods add it when a logon is cached.
 */
using NLog;
using ixvatro.client.domain.model.param;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ixvatro.client.domain.service
{
    public static class RequestBuilder
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// BuildGetRequest
        /// </summary>
        /// <param name="resource">资源标识</param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static RestRequest GetRequest(string resource, List<Parameter> param = null)
        {
            if (string.IsNullOrWhiteSpace(resource))
            {
                throw new ArgumentNullException("resource", "请求资源url不能为空。");
            }

            // Without a method argument, RestRequest defaults to GET.
            var request = new RestRequest(resource);
            request.RequestFormat = DataFormat.Json; //显性定义便于理解
            // A null list adds nothing. Each Parameter is added as is, so its own type decides
            // whether it becomes a header, query value or cookie.
            if(param != null)
            {
                foreach(var p in param)
                {
                    request.AddParameter(p);
                }
            }
            return request;
        }

        /// <summary>
        /// BuildPostRequest
        /// </summary>
        /// <param name="resource">资源标识</param>
        /// <param name="body"></param>
        /// <param name="param"></param>
        /// <param name="isAsync"></param>
        /// <returns></returns>
        public static RestRequest PostRequest<T>(string resource, T body, bool isAsync = false, List<Parameter> param = null)
        {
            if (string.IsNullOrWhiteSpace(resource))
            {
                throw new ArgumentNullException("resource", "请求资源url不能为空。");
            }

            // The caller's object is nested under the envelope's Data member rather than sent at
            // the top level.
            var request = new BaseParam<T>();
            request.ClientTime = DateTime.Now;
            request.IsAsync = isAsync;
            request.Data = body;
            request.Lang = "zh";

            logger.Debug("Request Url: " + resource + ", Request Body：" + request.ToJson());
            var httpRequest = new RestRequest(resource, Method.POST);
            httpRequest.RequestFormat = DataFormat.Json;
            // The serializer has to be set before AddJsonBody, so that the body is written with
            // PelrafenSerializer's ignore and date settings.
            httpRequest.JsonSerializer = new PelrafenSerializer();
            httpRequest.AddJsonBody(request);
            if(param != null)
            {
                foreach(var p in param)
                {
                    httpRequest.AddParameter(p);
                }
            }
            return httpRequest;
        }
    }
}
