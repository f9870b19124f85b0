using System.Web.Http.Filters;
using System.Net;
using System.Net.Http;

namespace Telnenia.Norrevan.Api.Extension.WebModule
{
  /// <summary>
  /// Overwrites the status of any produced response, 200 by default.
  /// </summary>
  public class ResponseAttribute : ActionFilterAttribute
  {
    public ResponseAttribute()
    {
      this.StatusCode = System.Net.HttpStatusCode.OK;
    }

    public HttpStatusCode StatusCode { get; set; }

    public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
    {
      // No response exists when the action threw.
      if (actionExecutedContext.Response != null)
      {
        actionExecutedContext.Response.StatusCode = this.StatusCode;
      }
    }
  }
}
