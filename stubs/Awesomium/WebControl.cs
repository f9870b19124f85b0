// Stand-in for Awesomium's WebControl (the Awesomium browser renderer), holding only what
// PhotoView2's MainWindow uses. It hosts the WPF WebBrowser: Source navigates it, DocumentReady
// follows its LoadCompleted, scripts run through eval, and the handlers bound to a global object
// are reached from the page through window.external.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using System.Windows.Controls;
using System.Windows.Markup;
using Awesomium.Core;

[assembly: XmlnsDefinition("http://schemas.awesomium.com/winfx", "Awesomium.Windows.Controls")]

namespace Awesomium.Windows.Controls
{
    public class WebControl : ContentControl
    {
        private readonly WebBrowser _browser = new WebBrowser();

        private readonly Dictionary<string, JavascriptMethodHandler> _handlers =
            new Dictionary<string, JavascriptMethodHandler>();

        public WebControl()
        {
            _browser.ObjectForScripting = new ScriptBridge(this);
            _browser.LoadCompleted += (sender, e) =>
            {
                if (DocumentReady != null) DocumentReady(this, new UrlEventArgs());
            };
            Content = _browser;
        }

        public event UrlEventHandler DocumentReady;

        /// <summary>
        /// A pack://siteoforigin: address names a file in the program's folder.
        /// </summary>
        public Uri Source
        {
            get { return _browser.Source; }
            set
            {
                if (value.Scheme == "pack")
                    value = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                 Uri.UnescapeDataString(value.AbsolutePath.TrimStart('/'))));
                _browser.Navigate(value);
            }
        }

        /// <summary>
        /// Null until a page is loaded. An object result stands for the script expression itself.
        /// </summary>
        public JSValue ExecuteJavascriptWithResult(string script)
        {
            if (_browser.Document == null) return null;
            var result = Execute(script);
            if (result == null) return null;
            if (result is string || result.GetType().IsPrimitive) return new JSValue(result);
            return new JSObject(this, script);
        }

        public JSValue CreateGlobalJavascriptObject(string name)
        {
            Execute("window." + name + " = window." + name + " || {}");
            return new JSObject(this, name);
        }

        internal object Execute(string script)
        {
            return _browser.InvokeScript("eval", script);
        }

        /// <summary>
        /// The page function takes the handler's method name; its arguments reach the handler as text.
        /// </summary>
        internal void Bind(string objectName, JavascriptMethodHandler handler)
        {
            var name = objectName + "." + handler.Method.Name;
            _handlers[name] = handler;
            Execute(name + " = function () { var a = []; for (var i = 0; i < arguments.length; i++) " +
                    "a.push(arguments[i] == null ? null : String(arguments[i])); " +
                    "return window.external.Call('" + name + "', JSON.stringify(a)); }");
        }

        internal object Call(string name, string arguments)
        {
            var values = new JavaScriptSerializer().Deserialize<string[]>(arguments);
            var result = _handlers[name](this, new JavascriptMethodEventArgs(values.Select(v => new JSValue(v)).ToArray()));
            return result == null ? null : result.Value;
        }
    }

    /// <summary>
    /// The page's window.external.
    /// </summary>
    [ComVisible(true)]
    public class ScriptBridge
    {
        private readonly WebControl _owner;

        internal ScriptBridge(WebControl owner)
        {
            _owner = owner;
        }

        public object Call(string name, string arguments)
        {
            return _owner.Call(name, arguments);
        }
    }
}
