/*
 * Holds the localized text table chosen by ConfigManager from the detected language, mapping each
 * key to its text. The table is parsed once on demand after each SetSerializeCsv. MessageTemplate
 * resolves its string references through Tem.
 */
using System.Collections.Generic;

public class StringTemplate
{
	// Template {StringTemplate}
	public string key;
	public string text;
	
	// Template Overall
	protected static Dictionary<string, StringTemplate> msData = new Dictionary<string, StringTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		// The next lookup reparses, which is how a language change through ConfigManager.Reset
		// takes effect.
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
		// Each row split on "%-%" needs at least a key and a text field separated by "%^%". Extra
		// fields are ignored, and a row missing its text throws.
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			StringTemplate instance = new StringTemplate();
			instance.key = value[0];
			instance.text = value[1];
			// A repeated key throws, leaving only the rows added before it in the table.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Lis("notify") returns every entry whose key is "notify" or starts with "notify:".
	/// </summary>
	public static List<StringTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<StringTemplate> items = new List<StringTemplate>();
		foreach (KeyValuePair<string, StringTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, StringTemplate> Dic()
	{
		Serialize();
		// Callers receive the shared dictionary, not a copy.
		return msData;
	}
	
	public static StringTemplate Tem(params object[] keys)
	{
		Serialize();
		// The arguments are joined with ":". A missing key returns null, and an empty argument
		// list throws.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		StringTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
