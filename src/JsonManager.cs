/*
 * Pretty-prints objects to JSON with LitJson and writes or reads that text as a whole file under
 * Application.dataPath.
 */
using UnityEngine;
using System.IO;

using LitJson;

public static class JsonManager
{
	public static string Json(object obj)
	{
		JsonWriter writer = new JsonWriter();
		writer.PrettyPrint = true;
		JsonMapper.ToJson(obj, writer);
		string jsonString = writer.ToString();
		return jsonString;
	}
	
	public static void WriteJson(string json, string file)
	{
		// The name is appended with no separator, so it must begin with one, such as "/save.json".
		string filePath = (Application.dataPath + file);
		StreamWriter writer = new StreamWriter(filePath);
		writer.Write(json);
		writer.Close();
	}
	
	public static string ReadJson(string file)
	{
		string filePath = (Application.dataPath + file);
		StreamReader reader = new StreamReader(filePath);
		string json = reader.ReadToEnd();
		reader.Close();
		return json;
	}
}
