/*
 * Once at Start, reads every line of 1.txt from StreamingAssets and writes them as a JSON array of
 * strings to 1.json in the same folder.
 */
using UnityEngine;
using LitJson;//仅需要输出json
using System.IO;
 
public class Test : MonoBehaviour 
{
	void Start () 
    {
        string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath,"1.txt"));
        JsonData jsonArray = new JsonData();
        for (int i = 0; i < lines.Length; i++)
        {
            jsonArray.Add(lines[i]);//添加元素
        }
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "1.json"), jsonArray.ToJson());//输出文件
    }
 }
