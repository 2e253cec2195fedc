/*
 * Produces JavaScript-ready text from .NET values: ToJsString and
 * ToJsonStringWithoutSpecialSymbols both run through one private escaper called without
 * surrounding quotes, the latter after serializing the object with a shared RestSharp serializer,
 * while ToJSDateNewObject writes a DateTime as a JavaScript Date constructor call. The escaper
 * scans once to decide whether anything needs escaping and builds a new string only then.
 */
using System;
using System.Text;
using RestSharp.Serialization.Json;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Хранит различные extension-методы для строк
    /// </summary>
    public static class JSStringExtensions
    {
        /// <summary>
        /// Считыватель json-строк (преобразовывает объекты в строки)
        /// </summary>
        private static readonly JsonSerializer serializer = new JsonSerializer();

        /// <summary>
        /// Создает javascript-представление строки (с экранированием спецсимволов, без кавычек)
        /// </summary>
        /// <param name="someString">Исходная строка</param>
        /// <returns>Javascript-представление строки</returns>
        public static string ToJsString(this string someString)
        {
            // Passing false means the result has no surrounding quotes, so the caller supplies its
            // own; null and empty input both give an empty string.
            return JavaScriptStringEncode(someString, false);
        }


        /// <summary>
        /// Year goes in unchanged, but Month is reduced by one because JavaScript Date months count
        /// from 0, so Month 1 becomes 0; the script side reads the fields in its own local time
        /// zone.
        /// </summary>
        public static string ToJSDateNewObject(this DateTime startTime)
        {
            return string.Format("new Date({0}, {1}, {2}, {3}, {4}, {5}, {6})", startTime.Year, // без -1900!!!
                                 startTime.Month - 1, startTime.Day, startTime.Hour, startTime.Minute, startTime.Second,
                                 startTime.Millisecond);
        }

        /// <summary>
        /// Строит json-строку из объекта
        /// </summary>
        /// <param name="toJsonObject">Объект</param>
        /// <returns>Json-строка</returns>
        public static string ToJsonStringWithoutSpecialSymbols(object toJsonObject)
        {
            // The serialized JSON is escaped again, so its quotation marks and backslashes become
            // \" and \\, letting the whole JSON text sit inside a quoted JavaScript string
            // literal.
            return JavaScriptStringEncode(serializer.Serialize(toJsonObject), false);
        }

        /// <summary>
        /// Метод частично стянут из .Net, так как он является приватным для System.Web.dll
        /// необходимо было его реализовать только для добавления кавычек в начало и конце строки.
        /// Преобразует строку в JS-представление
        /// </summary>
        /// <param name="value">Исходная строка</param>
        /// <param name="addDoubleQuotes">Добавить кавычки</param>
        /// <returns>JS-представление строки</returns>
        private static string JavaScriptStringEncode(string value, bool addDoubleQuotes)
        {
            // Null is treated like empty, so callers never get null back.
            if (string.IsNullOrEmpty(value))
            {
                if (!addDoubleQuotes)
                {
                    return string.Empty;
                }
                return "\"\"";
            }
            int length = value.Length;
            bool needsEncoding = false;
            // The first pass only detects whether any control character, quote, apostrophe, angle
            // bracket or backslash is present; strings without them are returned as they are, with
            // no copy built.
            for (int i = 0; i < length; i++)
            {
                char ch = value[i];
                if (ch < ' ' || ch == '"' || ch == '\'' || ch == '<' || ch == '>' || ch == '\\')
                {
                    needsEncoding = true;
                    break;
                }
            }
            if (!needsEncoding)
            {
                if (!addDoubleQuotes)
                {
                    return value;
                }
                return ("\"" + value + "\"");
            }
            StringBuilder builder = new StringBuilder();
            if (addDoubleQuotes)
            {
                builder.Append('"');
            }
            for (int j = 0; j < length; j++)
            {
                char ch = value[j];
                switch (ch)
                {
                    case '\b':
                        builder.Append(@"\b");
                        break;

                    case '\t':
                        builder.Append(@"\t");
                        break;

                    case '\n':
                        builder.Append(@"\n");
                        break;

                    case '\f':
                        builder.Append(@"\f");
                        break;

                    case '\r':
                        builder.Append(@"\r");
                        break;

                    case '"':
                        builder.Append("\\\"");
                        break;

                    case '\\':
                        builder.Append("\\\\");
                        break;

                    case '<':
                    case '>':
                    case '\'':
                        builder.AppendFormat(@"\u{0:x4}", (int)ch);
                        break;

                    default:
                        if (ch < ' ')
                        {
                            builder.AppendFormat(@"\u{0:x4}", (int)ch);
                        }
                        else
                        {
                            builder.Append(ch);
                        }
                        break;
                }
            }
            if (addDoubleQuotes)
            {
                builder.Append('"');
            }
            return builder.ToString();
        }
    }
}
