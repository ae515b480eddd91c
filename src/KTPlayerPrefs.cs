/*
 * Wraps PlayerPrefs so ints and longs are stored as strings under a transformed key, while strings
 * pass through unchanged, saving after every write.
 */
using UnityEngine;

public static class KTPlayerPrefs
{
	public static void SetInt(string key, int val)
	{
		// SetInt("coins", 5) stores "5$5" under the hash of "coins" followed by "coins"; reads
		// split on '$' and parse the second part.
		PlayerPrefs.SetString(GetKey(key), GetValue(val));
		PlayerPrefs.Save();
	}

	public static int GetInt(string key)
	{
		return GetActualValue(key);
	}

	/// <summary>
	/// String keys are not transformed, so a string and an int saved under the same name do not
	/// collide.
	/// </summary>
	public static void SetString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
		PlayerPrefs.Save();
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}	

	public static void SetLong(string key, long val)
	{
		PlayerPrefs.SetString(GetKey(key), GetLongValue(val));
		PlayerPrefs.Save();
	}

	public static long GetLong(string key)
	{
		return GetActualLongValue(key);
	}	

	/// <summary>
	/// Deletes every PlayerPrefs entry, including ones written directly to PlayerPrefs elsewhere.
	/// </summary>
	public static void Reset()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A missing key yields an empty string, a single split part and so 0; an unparsable part also
	/// gives 0.
	/// </summary>
	private static int GetActualValue(string key)
	{
		string val = PlayerPrefs.GetString(GetKey(key));
		if(val != null)
		{
			string[] valList = val.Split('$');
			if(valList.Length > 1)
			{
				string key2 = valList[1];
				int val2 = 0;
				int.TryParse(key2, out val2);
				return val2;
			}
			else
			{
				return 0;
			}
		}
		return 0;
	}	

	private static long GetActualLongValue(string key)
	{
		string val = PlayerPrefs.GetString(GetKey(key));
		if(val != null)
		{
			string[] valList = val.Split('$');
			if(valList.Length > 1)
			{
				string key2 = valList[1];
				long val2 = 0;
				long.TryParse(key2, out val2);
				return val2;
			}
			else
			{
				return 0;
			}
		}
		return 0;
	}

	private static string GetKey(string key)
	{
		string val = string.Empty;

		val += string.Empty + key.GetHashCode() + key;

		return val;
	}

	private static string GetValue(int val)
	{
		string value = string.Empty;

		value += string.Empty + val.GetHashCode() + "$" + val;

		return value;
	}

	private static string GetLongValue(long val)
	{
		string value = string.Empty;

		value += string.Empty + val.GetHashCode() + "$" + val;

		return value;
	}
}
