using System;
using System.Collections.Generic;
using System.Linq;

namespace Telnenia.Norrevan.Api.Extension.AsposeModule
{
    abstract class AsposeFormatter
    {
        #region Constantes

        /// <summary>
        /// A fixed culture keeps number and date output the same whatever the server's culture.
        /// </summary>
        private static readonly System.Globalization.CultureInfo PT_BR_CULTURE = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR");
                
        private static readonly List<string> reservedWords = new List<string>
        {
            "IMAGE", "TABLESTART", "TABLEEND"
        };

        /// <summary>
        /// Portuguese field names are mapped to the English names stored in the data.
        /// </summary>
        private static Dictionary<String, String> fieldAliases = new Dictionary<String, String>
        {
            {"MAPA", "MAP"},
            {"FOTOS", "PHOTOS"},
            {"FOTO_200", "PHOTO_200"},
            {"FOTO_500", "PHOTO_500"},
            {"FOTO_NOME", "PHOTO_NAME"},
            {"FOTO_DATA", "PHOTO_DATE"},
            {"FOTO_DESCRICAO", "PHOTO_DESCRIPTION"}
        };

        public const string YES_NO = "YES_NO";
        public const string IN_WORDS = "IN_WORDS";
        public const string PRECISION_0 = "PRECISION_0";
        public const string PRECISION_2 = "PRECISION_2";
        public const string PRECISION_4 = "PRECISION_4";
        public const string DAY_OF_WEEK = "DAY_OF_WEEK";

        /// <summary>
        /// Portuguese synonyms; Format treats each one the same as its English counterpart.
        /// </summary>
        public const string SIM_NAO = "SIM_NAO";
        public const string POR_EXTENSO = "POR_EXTENSO";
        public const string CASAS_0 = "CASAS_0";
        public const string CASAS_2 = "CASAS_2";
        public const string CASAS_4 = "CASAS_4";
        public const string DIA_DA_SEMANA = "DIA_DA_SEMANA";
        #endregion

        #region Tipos
        public static bool IsNumber(object value)
        {
            return value is sbyte
                   || value is byte
                   || value is short
                   || value is ushort
                   || value is int
                   || value is uint
                   || value is long
                   || value is ulong
                   || value is float
                   || value is double
                   || value is decimal;
        }
        #endregion

        #region Tags/Aliases
        public static void AnaliseTag(string tag, out string field, out string type, out string format)
        {
            // Definir formato ainda no alias, exemplo: client_price|in_words
            string[] aliasSplited = tag.Split(new char[] { '|' });
            // Part after "|" is the format, uppercased, e.g. "client_price|in_words" gives field
            // "CLIENT_PRICE" and format "IN_WORDS".
            format = aliasSplited.Length > 1 ? aliasSplited[1].ToUpper() : null;
            
            field = aliasSplited[0].ToUpper();

            // Definir tipo ainda no alias, exemplo: image:foto
            string[] splitted = field.Split(new char[] { ':' });

            // A prefix is split off only when it is a reserved word: "image:foto" gives type
            // "IMAGE" and field "FOTO", but "a:b" stays field "A:B".
            if (splitted.Length > 1 && reservedWords.Contains(splitted[0]) )
            {
                type = splitted[0];
                field = splitted[1];
            }
            else
            {
                type = null;
            }

            // Haviam dois blocos contatenados: [ALIASES] e [TAG_INFORMADA]
            // Extrai apenas o campo informado pelo usuário
            if (fieldAliases.ContainsKey(field))
            {
                // Aliases are resolved after the prefix is removed, so "image:foto" ends as field
                // "PHOTO".
                field = fieldAliases[field];
            }
        }
        #endregion
               
        public static object Format(object value, string format)
        {
            if (value == null)
            {
                // Missing values print as empty text.
                return string.Empty;
            }
            if (value is Byte[])
            {
                // Byte arrays pass through unchanged for the image merge callback.
                return value;
            }
            if (value is DateTime)
            {
                switch (format)
                {
                    case IN_WORDS:
                    case POR_EXTENSO:
                        return FormatDate(value, "d 'de' MMMM 'de' yyyy");
                    case DAY_OF_WEEK:
                    case DIA_DA_SEMANA:
                        return FormatDate(value, "dddd");
                    default:
                        // Unknown or absent formats fall back to the short date.
                        return FormatDate(value, "dd/MM/yyyy");
                }
            }
            if (value is Boolean)
            {
                switch (format)
                {
                    case YES_NO:
                    case SIM_NAO:
                        return Convert.ToBoolean(value) ? "Sim" : "Não";
                    default:
                        return Convert.ToBoolean(value) ? "Verdadeiro" : "Falso";
                }
            }
            if (IsNumber(value))
            {
                switch (format)
                {
                    case IN_WORDS:
                    case POR_EXTENSO:
                        return FormatNumberToWords(value);
                    case PRECISION_0:
                    case CASAS_0:
                        return FormatNumber(value, "#,##0;-#,##0");
                    case PRECISION_2:
                    case CASAS_2:
                        return FormatNumber(value, "#,##0.00;-#,##0.00");
                    case PRECISION_4:
                    case CASAS_4:
                        return FormatNumber(value, "#,##0.0000;-#,##0.0000");
                    default:
                        // Default shows up to 28 decimals and drops trailing zeros: 1234.5 gives
                        // "1.234,5", while CASAS_2 gives "1.234,50".
                        return FormatNumber(value, "#,0.############################;-#,0.############################");
                    
                }
            }
            return Convert.ToString(value);
        }

        /// <summary>Formata o numero com a formatação PT-BR</summary>
        private static string FormatNumber(object value, string format)
        {
            try
            {
                decimal number;

                // Tratamento precediso para
                // Conversão de string com números no padrão Amercano para o Brasileiro.
                // Ex: número 1,237.81 é corretamente lido como 1237,81
                if (value is string)
                {
                    number = decimal.Parse(value.ToString());
                }
                else
                {
                    // Values outside decimal's range, such as NaN, infinity or very large doubles,
                    // throw here and produce the placeholder below.
                    number = Convert.ToDecimal(value);
                }

                return number.ToString(format, PT_BR_CULTURE);
            }
            catch
            {
                // Errors become placeholder text in the document instead of stopping the merge.
                return "<< INVALID NUMBER >>";
            }
        }

        private static string FormatDate(object value, string format)
        {
            try
            {
                DateTime date;

                if (value is string)
                {
                    date = DateTime.Parse(value.ToString());
                }
                else
                {
                    date = Convert.ToDateTime(value);
                }

                return date.ToString(format, PT_BR_CULTURE);
            }
            catch
            {
                return "<< INVALID DATE >>";
            }
        }
                
        /// <summary>
        /// Spells a number in Portuguese as whole units plus hundredths.
        /// </summary>
        private static string FormatNumberToWords(object value)
        {
            // Converte valor para string no formato "R$ 000.000.000.000,00"
            string number = FormatNumber(value, "c");

            // Relação de palavras
            string[] unidades = new string[] { "", " e um", " e dois", " e três", " e quatro", " e cinco", " e seis", " e sete", " e oito", " e nove" };
            string[] dezenasEspeciais = new string[] { "", " e onze", " e doze", " e treze", " e quatorze", " e quinze", " e dezesseis", " e dezessete", " e dezoito", " e dezenove" };
            string[] dezenas = new string[] { "", " e dez", " e vinte", " e trinta", " e quarenta", " e cinquenta", " e sessenta", " e setenta", " e oitenta", " e noventa" };
            string[] centenas = new string[] { "", " e cento", " e duzentos", " e trezentos", " e quatrocentos", " e quinhentos", " e seiscentos", " e setecentos", " e oitocentos", " e novecentos" };

            string[] pluralCategoria = new string[] { " bilhões", " milhões", " mil", "" };
            string[] singularCategoria = new string[] { " bilhão", " milhão", " mil", "" };
            
            string[] pluralFracao = new string[] { " décimos", " centésimos", " milésimos", " décimos de milésimos", " centésimos de milésimos", " milionésimos", " décimos de milionésimos", " centésimos de milionésimos", " bilionésimos", " décimos de bilionésimos", " centésimos de bilionésimos", " trilionésimos" };
            string[] singularFracao = new string[] { " décimo", " centésimo", " milésimo", " décimo de milésimo", " centésimo de milésimo", " milionésimo", " décimo de milionésimo", " centésimo de milionésimo", " bilionésimo", " décimo de bilionésimo", " centésimo de bilionésimo", " trilionésimo" };

            // Define um sinal negativo para valores negativos
            string negative = "";
            string extenso = "";
            string text = "";

            // Only digits remain after the currency symbol, the sign and the separators are
            // removed.
            number = number.Replace("R$", "");
            if (number.Contains("-"))
            {
                number = number.Replace("-", "");
                negative = "Menos ";
            }
            string value_str = number.Replace(",", "").Trim();
            value_str = value_str.Replace(".", "");
            // Layout after padding: twelve integer digits in four groups of three (billions,
            // millions, thousands, units), then two decimal digits. 1234.5 gives "00000000123450":
            // groups "000", "000", "001", "234" and decimals "50".
            value_str = value_str.PadLeft(14, '0');

            if (long.Parse(value_str.Substring(0, 12)) > 0)
            {
                for (int i = 0; i <= 3; i++)
                {
                    text = value_str.Substring(i * 3, 3);

                    if (int.Parse(text) != 0)
                    {
                        string aux_texto = "";
                        // A group of exactly 100 is "cem", not "cento".
                        if (int.Parse(text.Substring(0, 3)) == 100)
                            aux_texto += " e cem";
                        else
                        {
                            aux_texto += centenas[int.Parse(text.Substring(0, 1))];
                            // Values 11 to 19 use their own words instead of tens plus units.
                            if (int.Parse(text.Substring(1, 2)) > 10 && int.Parse(text.Substring(1, 2)) < 20)
                                aux_texto += dezenasEspeciais[int.Parse(text.Substring(2, 1))];
                            else
                            {
                                aux_texto += dezenas[int.Parse(text.Substring(1, 1))];
                                aux_texto += unidades[int.Parse(text.Substring(2, 1))];
                            }
                        }

                        if (int.Parse(text) > 1)
                            aux_texto += pluralCategoria[i];
                        else
                            aux_texto += singularCategoria[i];

                        // Each fragment begins with " e"; later groups have it trimmed and are
                        // joined with a comma.
                        if (extenso.Length > 0)
                            aux_texto = "," + aux_texto.Trim().TrimStart(new char[] { 'e' });

                        extenso += aux_texto;
                    }
                }

                if (long.Parse(value_str.Substring(0, 12)) > 1)
                    extenso += " unidades";
                else
                    extenso += " unidade";

                // Gender agreement with the feminine "unidade".
                extenso = extenso.Replace("um unidade", "uma unidade").Replace("dois unidades", "duas unidades");
            }
            // text is always two digits here, so the fraction word is always the hundredths entry.
            text = value_str.Substring(12, 2);
            if (int.Parse(text) > 0)
            {
                if (int.Parse(text.Substring(0, 2)) > 10 && int.Parse(text.Substring(0, 2)) < 20)
                    extenso += dezenasEspeciais[int.Parse(text.Substring(1, 1))];
                else
                {
                    extenso += dezenas[int.Parse(text.Substring(0, 1))];
                    extenso += unidades[int.Parse(text.Substring(1, 1))];
                }

                if (int.Parse(text) > 1)
                    extenso += pluralFracao[text.Length - 1];
                else
                    extenso += singularFracao[text.Length - 1];
            }

            // Substring(3) removes the leading " e " of the first fragment, e.g. " e um unidade"
            // becomes "Um unidade" after capitalising; zero gives "Nada".
            if (extenso != "")
                if (negative != "")
                    extenso = negative + extenso.Substring(3);
                else extenso = extenso.Substring(3, 1).ToUpper() + extenso.Substring(4);
            else extenso = "Nada";

            return extenso;
        }
    }
}
