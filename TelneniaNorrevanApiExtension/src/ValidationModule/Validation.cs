using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using System.Text.RegularExpressions;

namespace Telnenia.Norrevan.Api.Extension.ValidationModule
{
  public class Validation
  {
    /// <summary>
    /// Stored in HttpContext.Items so each request starts with its own empty list.
    /// </summary>
    public static List<GCError> Errors
    {
      get
      {
        if (HttpContext.Current.Items["ValidationErrors"] == null)
        {
          HttpContext.Current.Items["ValidationErrors"] = new List<GCError>();
        }
        return (HttpContext.Current.Items["ValidationErrors"] as List<GCError>);
      }
      set
      {
        HttpContext.Current.Items["ValidationErrors"] = value;
      }
    }

    public static bool Valid
    {
      get
      {
        return !Errors.Any();
      }
    }

    public static void Add(GCError error)
    {
      Errors.Add(error);
    }

    public static void Add(string code, string detail = null)
    {
      Errors.Add(new GCError(code, detail));
    }

    public static void EndIfInvalid()
    {
      if (!Valid)
      {
        throw new InvalidRequisitionException();
      }
    }

    /// <summary>
    /// Blank or whitespace strings count as missing. Other types fail only on null.
    /// </summary>
    public static void ValidateRequired(string name, object value)
    {
      // A string value que estiver em branco será considerada como null
      if (value == null || (value is string && String.IsNullOrWhiteSpace(value as string)))
      {
        Add("GC_ATTRIBUTE_REQUIRED", name);
      }
    }

    /// <summary>
    /// Requires an exact string match with the configured version.
    /// </summary>
    public static void ValidateApiVersion(string value)
    {
      if (value != EnvironmentSettings.GetApiVersion())
      {
        Add("GC_UPGRADE_REQUIRED", null);
      }
    }

    public static void ValidatePassword(string value)
    {
      if (value == null || value.Length < 6)
      {
        Add("GC_ATTRIBUTE_INVALID", "password");
      }
    }

    public static void ValidateLogin(string value)
    {
      // Must start with a letter, including accented ones. Separators may not repeat: "jo.ao"
      // passes, "a..b" and "1ab" fail. Shorter than 3 always fails.
      Regex reg = new Regex(@"^([A-Za-zÀ-ú][_\-\.]?([A-Za-zÀ-ú0-9][_\-\.]?)*)?$");
      if (value == null || !reg.IsMatch(value) || value.Length < 3)
      {
        Add("GC_ATTRIBUTE_INVALID", "login");
      }
    }

    public static bool IsWebmapLogin(string login)
    {
      // Only "webmap" followed by digits matches, e.g. "webmap12".
      Regex reg = new Regex(@"^webmap[0-9]*$");
      return reg.Match(login).Success;
    }

    public static void ValidateEmail(string value)
    {
      Regex reg = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
      if (value == null || !reg.IsMatch(value))
      {
        Add("GC_ATTRIBUTE_INVALID", "email");
      }
    }
  }
}
