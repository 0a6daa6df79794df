// Engine stand-in: UnityEngine.WWWForm (url-encoded or multipart form body for WWW).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWWForm also has an AddField overload that takes an Encoding, which this stub lacks.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> names = new List<string>();
        private readonly List<byte[]> values = new List<byte[]>();
        private readonly List<string> fileNames = new List<string>();
        private readonly List<string> types = new List<string>();
        private readonly string boundary = "form-" + Guid.NewGuid().ToString("N");
        private bool multipart;

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=utf-8");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>
        /// Unity also offers a three-argument overload that takes just a file name; this stub has
        /// none, so such calls must pass the mime type, or null, as well.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        private void Add(string fieldName, byte[] value, string fileName, string mimeType)
        {
            names.Add(fieldName);
            values.Add(value);
            fileNames.Add(fileName);
            types.Add(mimeType);
        }

        // A fresh table each call, as in the engine: changing it does not change the form.
        public Hashtable headers
        {
            get
            {
                Hashtable h = new Hashtable();
                h["Content-Type"] = multipart
                    ? "multipart/form-data; boundary=\"" + boundary + "\""
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append('&');
                        }
                        sb.Append(WebUtility.UrlEncode(names[i])).Append('=')
                            .Append(WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < names.Count; i++)
                {
                    string head = "--" + boundary + "\r\nContent-Type: " + types[i] + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\""
                        + (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "") + "\r\n\r\n";
                    byte[] hb = Encoding.UTF8.GetBytes(head);
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(values[i], 0, values[i].Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }
}
