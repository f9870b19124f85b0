// Stand-in for Awesomium.Core (the script values of the Awesomium browser renderer), holding only
// what PhotoView2's MainWindow uses. JSValue is a class, so a JavascriptMethodHandler may return
// null. The values travel through the WebControl stand-in.
using System;
using System.Globalization;
using System.Linq;
using System.Web.Script.Serialization;
using Awesomium.Windows.Controls;

namespace Awesomium.Core
{
    public delegate JSValue JavascriptMethodHandler(object sender, JavascriptMethodEventArgs e);

    public delegate void UrlEventHandler(object sender, UrlEventArgs e);

    public class UrlEventArgs : EventArgs
    {
    }

    public class JavascriptMethodEventArgs : EventArgs
    {
        public JavascriptMethodEventArgs(JSValue[] arguments)
        {
            Arguments = arguments;
        }

        public JSValue[] Arguments { get; private set; }
    }

    public class JSValue
    {
        public JSValue(object value)
        {
            Value = value;
        }

        internal object Value { get; private set; }

        public static implicit operator JSValue(double value)
        {
            return new JSValue(value);
        }

        public static implicit operator JSValue(string value)
        {
            return new JSValue(value);
        }

        public static implicit operator JSValue(JSValue[] value)
        {
            return new JSValue(value);
        }

        /// <summary>
        /// The value written as a JavaScript literal.
        /// </summary>
        internal virtual string ToScript()
        {
            var array = Value as JSValue[];
            if (array != null)
                return "[" + string.Join(",", array.Select(v => v == null ? "null" : v.ToScript())) + "]";
            if (Value is string)
                return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(Value);
            if (Value is bool)
                return (bool) Value ? "true" : "false";
            return Value == null ? "null" : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A page object named by a script expression ("window", or a global object's name).
    /// </summary>
    public class JSObject : JSValue, IDisposable
    {
        private readonly WebControl _owner;

        private readonly string _name;

        internal JSObject(WebControl owner, string name) : base(null)
        {
            _owner = owner;
            _name = name;
        }

        public void InvokeAsync(string name, params JSValue[] args)
        {
            var script = _name + "." + name + "(" +
                         string.Join(",", args.Select(v => v == null ? "null" : v.ToScript())) + ")";
            _owner.Dispatcher.BeginInvoke(new Action(() => _owner.Execute(script)));
        }

        public void Bind(JavascriptMethodHandler handler)
        {
            _owner.Bind(_name, handler);
        }

        internal override string ToScript()
        {
            return _name;
        }

        public void Dispose()
        {
        }
    }
}
