using System;
using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Extension.AsposeModule
{
    /// <summary>
    /// Template values per field, held as a queue so a field used more than once yields its values
    /// in order.
    /// </summary>
    public class AsposeDataDictionary
    {
        private Dictionary<string, List<object>> _dictionary;
        
        public AsposeDataDictionary()
        {
            _dictionary = new Dictionary<string, List<object>>();
        }

        // Método temporário, anterior tag = campo, atualmente tag = campo|formato
        private static string ExtractField(string key)
        {
            // Only the field part is kept, so "name|in_words" and "NAME" share one entry.
            string f, t, s;
            AsposeFormatter.AnaliseTag(key, out f, out t, out s);
            return f;
        }
                
        /// <summary>
        /// Define valor para template.
        /// Apenas valores simples são permitidos: texto, numero, data, booleano.
        /// Array de bytes são apenas para botar imagens.
        /// Não há limite no numero de chaves duplicadas.
        /// Ex: Campo "LAYER_NAME" com valores "Layer 01", "Layer 01", "Layer 02", "Layer 02", "Layer 01", "Layer 02"
        /// resulta em uma lista de repetições: "Layer 01", "Layer 01", "Layer 02", "Layer 02", ...
        /// </summary>
        public bool AddValue(string key, object value)
        {
            // DBNull is stored as null, which Format turns into an empty string.
            if (value is DBNull)
            {
                value = null;
            }
            else if (value != null && !(value is string) && !AsposeFormatter.IsNumber(value) && !(value is DateTime) && !(value is Boolean) && !(value is byte[]))
            {
                // Any other type is rejected with false and nothing is stored.
                return false;
            }
            
            // Keys are stored uppercase and with aliases resolved, so lookups must go through
            // ExtractField too.
            string k = ExtractField(key);

            if (_dictionary.ContainsKey(k))
            {
                _dictionary[k].Add(value);
            }
            else
            {
                _dictionary.Add(k, new List<object> { value });
            }

            return true;
        }

        public bool ContainsKey(string key)
        {
            string k = ExtractField(key);
            return _dictionary.ContainsKey(k);
        }

        public object GetValue(string key)
        {
            string k = ExtractField(key);
            return GetFieldValue(k);
        }

        private object GetFieldValue(string field)
        {
            if (!_dictionary.ContainsKey(field))
            {
                return null;
            }

            // Pega o primeiro elemento
            var list = _dictionary[field];
            // Rotates the queue: with values A and B this returns A and leaves B, A, so values
            // repeat cyclically instead of running out.
            var value = list[0];

            // Move ele para o final da fira, caso tenha mais elementos
            if (list.Count > 1)
            {
                list.RemoveAt(0);
                list.Add(value);
            }
            
            return value;
        }

        public object GetFormattedValue(string key)
        {
            string f, t, s;
            AsposeFormatter.AnaliseTag(key, out f, out t, out s);

            var value = GetFieldValue(f);
            return AsposeFormatter.Format(value, s);
        }
    }
}
