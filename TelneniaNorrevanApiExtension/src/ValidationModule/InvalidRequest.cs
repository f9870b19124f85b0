using Newtonsoft.Json.Linq;
using NHibernate;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Net.Http;
using System.Net;

namespace Telnenia.Norrevan.Api.Extension.ValidationModule
{
  /// <summary>
  /// Carries no message; the errors to report live in Validation.Errors.
  /// </summary>
  class InvalidRequisitionException : Exception
  {

  }
  public class InvalidRequestFilter : ExceptionFilterAttribute
  {

    /// <summary>
    /// Validation failures answer 200 with Success false and the collected errors. A connection
    /// failure answers 503. Any exception rolls back open transactions.
    /// </summary>
    public override void OnException(HttpActionExecutedContext context)
    {
      if (context.Exception is InvalidRequisitionException)
      {
        GCResponse result = new GCResponse()
        {
          Content = Validation.Errors,
          Success = false
        };
        context.Response = context.Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
      }
      else if (context.Exception != null && context.Exception.InnerException != null && context.Exception.InnerException.Message.Contains("Failed to establish a connection to "))
      {
        context.Response = context.Request.CreateResponse(System.Net.HttpStatusCode.ServiceUnavailable, "SERVER MAINTENANCE!");
      }
      SessionProvider.RollbackTransactions();
    }

  }
}
