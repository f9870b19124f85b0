using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Reflection;
using System.Text;
using Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities;
using System.Web.Http.Description;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Business
{
    /// <summary>
    /// Builds the documentation model from Web API's ApiExplorer, one entry per routed action.
    /// </summary>
    public class ApiGenerator
    {
        /// <summary>
        /// Types already expanded in the current parameter's example; used to stop recursion on
        /// self-referencing types.
        /// </summary>
        List<Type> tipos = new List<Type>();

        private readonly IEnumerable<Type> tiposPrimitivos = new List<Type>() { typeof(Int32), typeof(Decimal), typeof(Single), typeof(Double), typeof(String), typeof(Guid), typeof(TimeSpan), typeof(DateTime) };

        public DescricaoApi Get()
        {
            var apiExplorer = GlobalConfiguration.Configuration.Services.GetApiExplorer();
            var descricao = new DescricaoApi();

            // Descobrir servidor
            var request = System.Web.HttpContext.Current.Request;
            var url = request.Url;
            descricao.ServerAddress = url.Scheme + "://" + url.Host + ":" + request.Url.Port + request.ApplicationPath;
            // Trimming and re-adding leaves exactly one trailing slash, also when ApplicationPath
            // is "/".
            descricao.ServerAddress = descricao.ServerAddress.Trim('/') + '/';

            foreach (var api in apiExplorer.ApiDescriptions)
            {
                var controllerName = api.ActionDescriptor.ControllerDescriptor.ControllerName;

                var action = new ActionDescription();
                action.Name = api.ActionDescriptor.ActionName;

                // Obter parametros
                var parameters = api.ActionDescriptor.GetParameters();
                foreach (var parametro in parameters)
                {
                    var param = new ParameterDescription();
                    param.Nome = parametro.ParameterName;
                    param.Tipo = parametro.ParameterType;
                    
                    // Reset per parameter, so types shared between parameters are expanded again
                    // for each one.
                    tipos.Clear();
                    param.Exemplo = GerarExemplo(parametro.ParameterType);
                    action.Parameters.Add(param);
                }

                // Obter callback
                var callback = new ParameterDescription();
                callback.Nome = "callback";
                callback.Exemplo = "function (status, textStatus, resp) { }";
                action.Parameters.Add(callback);

                // Obter parametro de POST
                action.PostParameter = action.Parameters.Where(p => p.Tipo != null && !IsPrimitive(p.Tipo)).Select(p => p.Nome).FirstOrDefault();
                if (action.PostParameter == null)
                    action.PostParameter = "''";

                // Obter método
                action.Method = api.HttpMethod.Method;

                // Obter URL
                action.Url = api.RelativePath;

                // Adicionar ação
                descricao.AddAction(controllerName, action);
            }

            return descricao;
        }

        private string GerarExemplo(Type type)
        {
            // Obtem o tipo base
            var t = type;
            // Generic types are described by their first type argument, so Nullable<int> gives "0"
            // and List<Foo> gives an example of Foo; arrays by their element type.
            if (type.IsGenericType)
                t = type.GetGenericArguments()[0];
            else if (type.IsArray)
                t = type.GetElementType();

            // Compara os tipos
            if (t == typeof(string))
                return "\"\"";

            if (new [] { typeof(int), typeof(decimal), typeof(double), typeof(float) }.Contains(t))
                return "0";

            if (t == typeof(DateTime))
                return "\"\"";

            if (t == typeof(bool))
                return "false";

            // Tested on the original type, so a generic collection or an array becomes a one-element
            // array of its item example, and any other collection of {}; strings are caught earlier.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
                return "[" + (t != type ? GerarExemplo(t) : "{}") + "]";

            var sb = new StringBuilder();
            sb.Append("{");
            foreach (var p in t.GetProperties())
            {
                var val = "{}";
                // A property type seen before in this example renders as {}, which breaks cycles.
                if (!tipos.Contains(p.PropertyType))
                {
                    tipos.Add(p.PropertyType);
                    val = GerarExemplo(p.PropertyType);
                }

                // Primitive and string properties are always expanded, even when already seen.
                if (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string))
                {
                    // Se for primitivo, não precisa ser feita a verificação de tipos anteriores
                    val = GerarExemplo(p.PropertyType);
                }

                sb.AppendFormat("\"{0}\":{1},", p.Name, val);
            }

            // Drops the trailing comma; a type with no properties yields {}.
            if (sb.Length > 0 && sb[sb.Length - 1] == ',')
                sb.Remove(sb.Length - 1, 1);

            sb.Append("}");
            return sb.ToString();
        }

        private bool IsPrimitive(Type type)
        {
            return tiposPrimitivos.Contains(type);
        }
    }
}
