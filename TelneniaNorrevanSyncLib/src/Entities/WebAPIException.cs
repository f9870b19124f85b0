using System;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Keeps the request that failed so callers can report its url and body.
    /// </summary>
    class WebAPIException : Exception
    {
        RequestData _requestData;

        public RequestData RequestData { get { return _requestData; } }

        public WebAPIException(string message, RequestData requestData) : base(message)
        {
            _requestData = requestData;
        }
    }
}
