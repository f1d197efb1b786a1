/*
 * Holds sound settings (clip path, delay, volume and loop flag) parsed once on demand from the
 * sound table into a shared dictionary by key. SetSerializeCsv replaces the text and forces a new
 * parse on the next lookup. Lis, Dic and Tem each parse first if needed.
 */
using System.Collections.Generic;

public class SoundTemplate
{
	// Template {SoundTemplate}
	public string key;
	public string ClipPath;
	public float Delay;
	public float volume;
	public bool IsLoop;
	
	// Template Overall
	protected static Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		// The old rows stay in msData until the next lookup clears and rebuilds them.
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
		// Fields are key, ClipPath, Delay, volume and IsLoop, split on "%^%" within rows split on
		// "%-%". Missing fields throw, and an empty text also throws because its one row has no
		// second field.
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			SoundTemplate instance = new SoundTemplate();
			instance.key = value[0];
			instance.ClipPath = value[1];
			// The table writes decimals with a dot, so they are read in the invariant culture.
			System.Single.TryParse(value[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out instance.Delay);
			System.Single.TryParse(value[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out instance.volume);
			// Only "true" in any letter case gives a looping sound, and any other text gives
			// false.
			System.Boolean.TryParse(value[4], out instance.IsLoop);
			// A duplicate key throws, and because the flag is already set, the partial table
			// remains.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Matching works on whole ":"-separated parts: Lis("ui") matches "ui" and "ui:click" but not
	/// "uiBack".
	/// </summary>
	public static List<SoundTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<SoundTemplate> items = new List<SoundTemplate>();
		foreach (KeyValuePair<string, SoundTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, SoundTemplate> Dic()
	{
		Serialize();
		// The live dictionary is returned, so edits by a caller persist.
		return msData;
	}
	
	public static SoundTemplate Tem(params object[] keys)
	{
		Serialize();
		// Tem("ui", "click") looks up "ui:click". The result is null when the key is absent, and
		// it throws when no arguments are given.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		SoundTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
