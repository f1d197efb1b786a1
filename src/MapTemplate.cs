/*
 * Holds one row per map from a map table, parsed once on demand into a shared dictionary by key.
 * SetSerializeCsv replaces the stored text and marks it for reparse. The lookups call Serialize
 * first and then read the same dictionary.
 */
using System.Collections.Generic;

public class MapTemplate
{
	// Template {MapTemplate}
	public string key;
	public int MapIndex;
	public int MapGroup;
	public string MapConfigName;
	public int BulletCount;
	public bool IsNull;
	public string GameStartManage;
	public string GameOverManage;
	public bool Default;
	
	// Template Overall
	protected static Dictionary<string, MapTemplate> msData = new Dictionary<string, MapTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		// Resetting the flag makes the next lookup rebuild msData from this text.
		sInitialized = false;
	}
	
	protected static void Serialize()
	{
		if (sInitialized)
		{
			return;
		}
		sInitialized = true;
		
		ConfigManager.Initialize();
		msData.Clear();
		// Rows are split on "%-%" and fields on "%^%". The nine fields are read in the order of
		// the field declarations above, and a row with fewer of them throws. A failed integer
		// parse gives 0.
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			MapTemplate instance = new MapTemplate();
			instance.key = value[0];
			System.Int32.TryParse(value[1], out instance.MapIndex);
			System.Int32.TryParse(value[2], out instance.MapGroup);
			instance.MapConfigName = value[3];
			System.Int32.TryParse(value[4], out instance.BulletCount);
			// Boolean.TryParse accepts "true" or "false" in any letter case, and any other text
			// gives false.
			System.Boolean.TryParse(value[5], out instance.IsNull);
			instance.GameStartManage = value[6];
			instance.GameOverManage = value[7];
			System.Boolean.TryParse(value[8], out instance.Default);
			// A repeated key throws and stops the parse, with the guard flag already set.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Builds a ":"-terminated prefix from the arguments and compares it with each key plus ":".
	/// Lis(2) therefore matches "2" and "2:5" but not "20".
	/// </summary>
	public static List<MapTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<MapTemplate> items = new List<MapTemplate>();
		foreach (KeyValuePair<string, MapTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, MapTemplate> Dic()
	{
		Serialize();
		// This is the shared dictionary, not a copy.
		return msData;
	}
	
	public static MapTemplate Tem(params object[] keys)
	{
		Serialize();
		// Tem(1, 2) looks up "1:2". A missing key returns null, and an empty argument list throws.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		MapTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
