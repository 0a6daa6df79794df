/*
 * Compares the top-level keys of two JSON text assets. It prints, as JSON-style lines, the keys
 * found only in whichever asset has more keys, with their values from that asset. Start runs the
 * comparison once, and the output goes only to the log. Analyse does not clear resultStrList, so a
 * second call appends the same keys again.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class JsonAnalyse : MonoBehaviour
{
    public TextAsset source,target;//对比旧版语言原始数据,和新版语言数据，新增的则插入到旧版数据里面，不覆盖
    public List<string> resultStrList=new List<string>();
    List<string> biggerStrList = new List<string>();
    List<string> smallerStrList=new List<string>();

    void Start()
    {
        Analyse();
    }

    //解析json
    public void Analyse()
    {
        List<string> targetStrList = new List<string>();
        JsonData targetData = JsonMapper.ToObject(target.text);
        foreach (string s in targetData.Keys)
        {
            targetStrList.Add(s);
        }


        List<string> rs = new List<string>();
        JsonData rsData = JsonMapper.ToObject(source.text);
        foreach (string s in rsData.Keys)
        {
            rs.Add(s);
        }

        biggerStrList = new List<string>();
        smallerStrList = new List<string>();
        JsonData haveData = null;

        // Ties go to target: with equal counts target is the bigger list, so keys only in source
        // go unreported. For example, target {a,b,c} and source {a,b,d} report only c.
        if (targetStrList.Count < rs.Count)
        {
            haveData = rsData;
            biggerStrList = rs;
            smallerStrList = targetStrList;
        }
        else
        {
            haveData = targetData;
            biggerStrList = targetStrList;
            smallerStrList = rs;
        }

        // Each bigger key is compared with every smaller key; a key present in both prints a line
        // and is not added to the result.
        for (int i = 0; i < biggerStrList.Count; i++)
        {
            bool haveKey = false;
            for (int n = 0; n < smallerStrList.Count; n++)
            {
                if (biggerStrList[i] == smallerStrList[n])
                {
                    haveKey = true;
                    print("biggerStrList [i] true ==="+biggerStrList[i].ToString());
                }
                
            }
            if (!haveKey)
            {
                  resultStrList.Add(biggerStrList[i]);
            }
           
        }

        print(Application.persistentDataPath);
        string columnString = string.Empty;
        // Each result key is found by scanning haveData's keys. A match appends one line of the
        // form "key":"value" with a trailing comma and newline.
        for (int i = 0; i < resultStrList.Count; i++)
        {
            string bindString = string.Empty;
            foreach (string columnName in haveData.Keys)
            {
                if (columnName == resultStrList[i])
                {
                    // ToString of a JsonData string gives its text without escaping, so quotes,
                    // backslashes and line breaks are escaped here to keep the line valid JSON.
                    bindString = haveData[columnName].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
                    columnString += "\"" + resultStrList[i] + "\":\"" + bindString + "\"," + '\n';
                }
            }
        }
        print(columnString);

    }
}
