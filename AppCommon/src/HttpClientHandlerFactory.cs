/*
 * Each call returns a new HttpClientHandler with default settings; nothing is shared or configured
 * between calls.
 */
using System.Net.Http;

using static MELSALIN.Model.Services;

namespace AppCommon
{
    public class HttpClientHandlerFactory : IHttpClientHandlerFactory
    {
        public HttpClientHandler GetHttpClientHandler()
        {
            HttpClientHandler _handler = new HttpClientHandler();

            return _handler;
        }
    }
}
