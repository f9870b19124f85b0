using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Web.Http.Controllers;
using System.Web.Http.ModelBinding;
namespace Telnenia.Norrevan.Api.Extension.ValidationModule
{
  public class ValidationActionFilter : ActionFilterAttribute
  {
    /// <summary>
    /// Collects every error before stopping, so one response lists all problems.
    /// </summary>
    public override void OnActionExecuting(HttpActionContext actionContext)
    {
      //Validação de atributos nulos a partir dos argumentos da action.
      foreach (KeyValuePair<string, object> argument in actionContext.ActionArguments)
      {
        Validation.ValidateRequired(argument.Key, argument.Value);
      }
      //Validação de annotations dinâmicas.
      ModelStateDictionary modelState = actionContext.ModelState;
      if (!modelState.IsValid)
      {
        foreach (var key in modelState.Keys)
        {
          if (modelState[key].Errors.Any())
          {
            // Only the first error per key is kept, its message used as the error code.
            Validation.Add(modelState[key].Errors.FirstOrDefault().ErrorMessage, key);
          }
        }

      }
      // Throws, so the action never runs when anything was collected.
      Validation.EndIfInvalid();
    }
  }
}
