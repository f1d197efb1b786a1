using System.Collections.Generic;

/// <summary>
/// Same format as other templates: "%-%" between rows, "%^%" between eleven fields in the order
/// parsed below.
/// </summary>
public class SkinTemplate
{
	// Template {SkinTemplate}
	public string key;
	public string WeaponModel;
	public string BulletModel;
	public string Sound;
	public string SkinIcon;
	public float BulletSpeed;
	public int IntervalTime;
	public int FiringRate;
	public float Zoom;
	public int Price;
	public int AdsTimes;
	
	// Template Overall
	protected static Dictionary<string, SkinTemplate> msData = new Dictionary<string, SkinTemplate>();
	protected static string sCSV = "";
	protected static bool sInitialized = false;
	
	public static void SetSerializeCsv(string csv)
	{
		sCSV = csv;
		// Forces a re-parse on next access.
		sInitialized = false;
	}
	
	protected static void Serialize()
	{
		if (sInitialized)
		{
			return;
		}
		// Flag is set before loading so the nested ConfigManager.Initialize call does not re-enter
		// parsing.
		sInitialized = true;
		
		ConfigManager.Initialize();
		msData.Clear();
		string[] line = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
		for (int i = 0; i < line.Length; i++)
		{
			string[] value = line[i].Split(new string[]{"%^%"}, System.StringSplitOptions.None);
			
			SkinTemplate instance = new SkinTemplate();
			instance.key = value[0];
			instance.WeaponModel = value[1];
			instance.BulletModel = value[2];
			// A SoundTemplate key.
			instance.Sound = value[3];
			// A sprite name in the UI/Game atlas.
			instance.SkinIcon = value[4];
			// Decimals are read in the invariant culture, as in SoundTemplate.
			System.Single.TryParse(value[5], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out instance.BulletSpeed);
			// IntervalTime and FiringRate are in milliseconds.
			System.Int32.TryParse(value[6], out instance.IntervalTime);
			System.Int32.TryParse(value[7], out instance.FiringRate);
			System.Single.TryParse(value[8], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out instance.Zoom);
			// A non-zero Price unlocks with gold; otherwise a non-zero AdsTimes unlocks by watched
			// ads; with both 0 the skin is free.
			System.Int32.TryParse(value[9], out instance.Price);
			System.Int32.TryParse(value[10], out instance.AdsTimes);
			// Duplicate keys throw from Add.
			msData.Add(instance.key, instance);
		}
	}
	
	/// <summary>
	/// Segment-wise prefix filter; Lis() returns every skin in file order.
	/// </summary>
	public static List<SkinTemplate> Lis(params object[] keys)
	{
		Serialize();
		string key = "";
		foreach (object o in keys)
		{
			key = key + o.ToString() + ":";
		}
		
		List<SkinTemplate> items = new List<SkinTemplate>();
		foreach (KeyValuePair<string, SkinTemplate> pair in msData)
		{
			if ((pair.Key + ":").StartsWith(key))
			{
				items.Add(pair.Value);
			}
		}
		return items;
	}
	
	public static Dictionary<string, SkinTemplate> Dic()
	{
		Serialize();
		return msData;
	}
	
	public static SkinTemplate Tem(params object[] keys)
	{
		Serialize();
		// Keys are turned to text, so Tem(1001) and Tem("1001") find the same row; multiple keys
		// join with ":"; a missing key returns null.
		string key = keys[0].ToString();
		if (keys.Length > 1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				key = key + ":" + keys[i].ToString();
			}
		}
		SkinTemplate value;
		if (msData.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}
}
