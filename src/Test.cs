using UnityEngine;
using LitJson;//仅需要输出json
using System.IO;
 
/// <summary>
/// Writes each line of StreamingAssets/1.txt, in order, as a string element of a JSON array in
/// 1.json beside it.
/// </summary>
public class Test : MonoBehaviour 
{
	void Start () 
    {
        string[] str = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath,"1.txt"));
        JsonData aa = new JsonData();
        for (int i = 0; i < str.Length; i++)
        {
            aa.Add(str[i]);//添加元素
        }
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "1.json"), aa.ToJson());//输出文件
    }
 }
