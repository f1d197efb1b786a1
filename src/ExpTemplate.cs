/*
 * Holds one row per level of an experience table, parsed once on demand from the stored text into
 * a shared dictionary by key. SetSerializeCsv stores new text and forces a reparse. Lis, Dic and
 * Tem each parse first if needed and then read that dictionary.
 */
using System.Collections.Generic;

public class ExpTemplate
{
	// Template {ExpTemplate}
	public string key;
	public int Level;
	public int LastExp;
	public int MaxExp;
	public string GiftIcon;
	public string UnclockGift;
	
	// Template Overall
	protected static Dictionary<string, ExpTemplate> msData = new Dictionary<string, ExpTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		// Clearing the flag makes the next Lis, Dic or Tem call rebuild msData from this text.
		sInitialized = false;
	}
	
	protected static void Serialize()
	{
		if (sInitialized)
		{
			return;
		}
		// The flag is already set when parsing starts, so if a row throws, later calls return at
		// once and keep whatever rows were added before it.
		sInitialized = true;
		
		ConfigManager.Initialize();
		msData.Clear();
		// Rows are split on "%-%" and fields on "%^%", in the order key, Level, LastExp, MaxExp,
		// GiftIcon, UnclockGift. A row with fewer fields throws, including the single empty row
		// produced from empty text. A number that fails to parse becomes 0.
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			ExpTemplate instance = new ExpTemplate();
			instance.key = value[0];
			System.Int32.TryParse(value[1], out instance.Level);
			System.Int32.TryParse(value[2], out instance.LastExp);
			System.Int32.TryParse(value[3], out instance.MaxExp);
			instance.GiftIcon = value[4];
			instance.UnclockGift = value[5];
			// A duplicate key throws and stops the parse.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Matches by key prefix on whole ":"-separated parts: Lis(1) builds "1:", so keys "1" and
	/// "1:2" match but "10" does not. With no arguments, every row matches.
	/// </summary>
	public static List<ExpTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<ExpTemplate> items = new List<ExpTemplate>();
		foreach (KeyValuePair<string, ExpTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, ExpTemplate> Dic()
	{
		Serialize();
		// Returns the shared dictionary itself, so changes made by a caller affect every later
		// lookup.
		return msData;
	}
	
	public static ExpTemplate Tem(params object[] keys)
	{
		Serialize();
		// Joins the arguments with ":" (Tem("a", 3) looks up "a:3") and returns null when no row
		// has that key. Calling it with no arguments throws.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		ExpTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
