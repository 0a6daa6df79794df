// Plugin stand-in: JSONObject (a JSON tree with fields, lists, numbers and strings; the text is parsed by LitJson).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;
using UnityEngine;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    // Values of an object's fields (in order, matching keys) or of an array's items.
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;
    private bool integral;

    public JSONObject()
    {
    }

    // Text that is not JSON gives a NULL object (and a warning), as the original library does.
    public JSONObject(string text)
    {
        try
        {
            JsonReader reader = new JsonReader(text);
            reader.Read();
            Fill(reader);
        }
        catch (Exception e)
        {
            Debug.LogWarning("JSONObject: cannot parse the text: " + e.Message);
            type = Type.NULL;
            list.Clear();
            keys.Clear();
        }
    }

    public float f
    {
        get { return n; }
    }

    public int Count
    {
        get { return list.Count; }
    }

    public bool IsNull
    {
        get { return type == Type.NULL; }
    }

    public JSONObject this[int index]
    {
        get { return index < list.Count ? list[index] : null; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
    }

    // null when the object has no such field.
    public JSONObject GetField(string name)
    {
        int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return i < 0 ? null : list[i];
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    // The reader stands on the value's first token.
    private void Fill(JsonReader reader)
    {
        switch (reader.Token)
        {
            case JsonToken.ObjectStart:
                type = Type.OBJECT;
                while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
                {
                    keys.Add((string)reader.Value);
                    reader.Read();
                    list.Add(Parse(reader));
                }
                break;
            case JsonToken.ArrayStart:
                type = Type.ARRAY;
                while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
                {
                    list.Add(Parse(reader));
                }
                break;
            case JsonToken.String:
                type = Type.STRING;
                str = (string)reader.Value;
                break;
            case JsonToken.Boolean:
                type = Type.BOOL;
                b = (bool)reader.Value;
                break;
            case JsonToken.Int:
            case JsonToken.Long:
            case JsonToken.Double:
                type = Type.NUMBER;
                n = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                integral = reader.Token != JsonToken.Double;
                break;
            case JsonToken.Null:
                type = Type.NULL;
                break;
            default:
                throw new JsonException("unexpected token " + reader.Token);
        }
    }

    private static JSONObject Parse(JsonReader reader)
    {
        JSONObject o = new JSONObject();
        o.Fill(reader);
        return o;
    }

    // Compact JSON; a string value keeps its quotes (use str for the bare text).
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    private void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "").Append(Quote(keys[i])).Append(':');
                    list[i].Print(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    sb.Append(i > 0 ? "," : "");
                    list[i].Print(sb);
                }
                sb.Append(']');
                break;
            case Type.STRING:
                sb.Append(Quote(str));
                break;
            case Type.NUMBER:
                sb.Append(integral && Math.Abs(n) < 1e15 ? ((long)n).ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                sb.Append(b ? "true" : "false");
                break;
            default:
                sb.Append("null");
                break;
        }
    }

    private static string Quote(string s)
    {
        return MiniJSON_U8.Json.Serialize(s);
    }
}
