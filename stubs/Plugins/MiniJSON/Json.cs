// Plugin stand-in: MiniJSON_U8.Json (U8SDK's JSON helper: plain objects to JSON text and back; LitJson reads the text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

namespace MiniJSON_U8
{
    public static class Json
    {
        // Dictionary<string, object>, List<object>, string, long, double, bool or null; null when the text is not JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                JsonReader reader = new JsonReader(json);
                reader.Read();
                return Read(reader);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Read(JsonReader reader)
        {
            switch (reader.Token)
            {
                case JsonToken.ObjectStart:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
                    {
                        string key = (string)reader.Value;
                        reader.Read();
                        table[key] = Read(reader);
                    }
                    return table;
                case JsonToken.ArrayStart:
                    List<object> list = new List<object>();
                    while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
                    {
                        list.Add(Read(reader));
                    }
                    return list;
                case JsonToken.Int:
                case JsonToken.Long:
                    return Convert.ToInt64(reader.Value);
                case JsonToken.String:
                case JsonToken.Double:
                case JsonToken.Boolean:
                case JsonToken.Null:
                    return reader.Value;
                default:
                    throw new JsonException("unexpected token " + reader.Token);
            }
        }

        // Dictionaries (Hashtable too) become objects, other collections arrays, numbers and bools stay, the rest strings.
        public static string Serialize(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string || value is char)
            {
                Quote(sb, value.ToString());
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    sb.Append(first ? "" : ",");
                    Quote(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                    first = false;
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    sb.Append(first ? "" : ",");
                    Write(sb, item);
                    first = false;
                }
                sb.Append(']');
            }
            else if (value is float || value is double || value is decimal)
            {
                sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value.GetType().IsPrimitive)
            {
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Quote(sb, value.ToString());
            }
        }

        private static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        sb.Append("\\\"");
                        break;
                    case '\\':
                        sb.Append("\\\\");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
