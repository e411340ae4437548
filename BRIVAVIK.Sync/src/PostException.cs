/*
 * Wraps a failed post and classifies it by HTTP status, so the sync loop can leave the file for
 * retry, back it up, or stop when proxy authentication is needed.
 */
using System;
using System.Net;

namespace BRIVAVIK.Sync
{
    public class PostException : WebException
    {
        public PostException(string message, Exception inner)
            : base(message, inner)
        {
            HttpWebResponse webResponse = (inner as WebException)?.Response as HttpWebResponse;
            // No HTTP response, any 4xx status or 503 counts as a connectivity error. For example,
            // 407 sets both flags true, and 500 sets neither.
            isConnectivityError = webResponse == null || (webResponse.StatusCode >= HttpStatusCode.BadRequest && webResponse.StatusCode < HttpStatusCode.InternalServerError)
                || (webResponse.StatusCode == HttpStatusCode.ServiceUnavailable);
            isProxyAuthRequired = (webResponse != null && webResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired);
        }

        public string ServerID { get; set; }
        public bool isConnectivityError { get; set; }
        public bool isProxyAuthRequired { get; set; }
    }
}
