/*
 * Builds a message table in which each row refers to a list of string-table entries. The first
 * entry is kept separately as the main text. Parsing is lazy and runs once per SetSerializeCsv
 * call. It also resolves entries through StringTemplate.Tem, which parses the string table if that
 * has not happened yet. The lookup methods all read the same dictionary.
 */
using System.Collections.Generic;

public class MessageTemplate
{
	// Template {MessageTemplate}
	public string key;
	public StringTemplate text;
	public List<StringTemplate> textList = new List<StringTemplate>();
	
	// Template Overall
	protected static Dictionary<string, MessageTemplate> msData = new Dictionary<string, MessageTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		sInitialized = false;
	}
	
	protected static void Serialize()
	{
		if (sInitialized)
		{
			return;
		}
		sInitialized = true;
		
		// Initialize makes sure the string table text is set before any entry is resolved below.
		ConfigManager.Initialize();
		msData.Clear();
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			MessageTemplate instance = new MessageTemplate();
			instance.key = value[0];
			
			// [TextList]
	string[] tempStringList = value[1].Split(',');
	for (int j = 0; j < tempStringList.Length; j++)
	{
		if (tempStringList[j] != "")
		{
			instance.textList.Add(StringTemplate.Tem(tempStringList[j]));
		}
	}
			// With no entries, text stays null. Otherwise it is the first entry, so "a,b" gives
			// the entry for "a".
			if (instance.textList.Count > 0){instance.text = instance.textList[0];}
			// A duplicate key throws here, after the guard flag has already been set.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Lis("notify") matches "notify:nextday" because the prefix "notify:" is compared with each
	/// key plus ":".
	/// </summary>
	public static List<MessageTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<MessageTemplate> items = new List<MessageTemplate>();
		foreach (KeyValuePair<string, MessageTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, MessageTemplate> Dic()
	{
		Serialize();
		// Changes made by a caller to this dictionary are seen by all later lookups.
		return msData;
	}
	
	public static MessageTemplate Tem(params object[] keys)
	{
		Serialize();
		// Tem("notify", "nextday") and Tem("notify:nextday") both look up the same key. An unknown
		// key returns null.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		MessageTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
