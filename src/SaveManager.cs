/*
 * TM stores moments as UTC file-time longs and returns the seconds elapsed since one. VSS wraps
 * ES3 for keyed values, whole-file raw bytes for cloud sync, and a full reset.
 */
using UnityEngine;

public static class TM
{
	public static long Time
	{
		get
		{
			return System.DateTime.UtcNow.ToFileTime();
		}
	}

	public static float TimeDifference(long fileTime)
	{
		var prev = System.DateTime.FromFileTimeUtc(fileTime);
		return (float)(System.DateTime.UtcNow - prev).TotalSeconds;
	}
}

public static class VSS
{
	public static string group = "W";

	public static void Initialize()
	{
		ES3.Init();
	}

	public static void SetCloudData(byte[] data)
	{
		if (data != null)
		{
			var cloudError = false;
			try
			{
				// Writes to the cloud file first; the default save file is overwritten only if
				// that write succeeded.
				ES3.SaveRaw(data, "cloud");
			}
			catch (System.Exception e)
			{
				cloudError = true;
				Debug.LogError("cloud error" + e);
			}
			if (cloudError == false)
			{
				ES3.SaveRaw(data);
			}
		}
	}

	public static byte[] GetDataForCloud()
	{
		return ES3.LoadRawBytes();
	}

	public static T Get<T>(string key, T defaultValue)
	{
		return ES3.Load(key, defaultValue);
	}

	public static void Set<T>(string key, T saveValue)
	{
		ES3.Save(key, saveValue);
	}

	public static void Delete(string key)
	{
		ES3.DeleteKey(key);
	}

	public static void Reset()
	{
		Initialize();
		ES3.DeleteFile();
		// After the file is deleted, this writes the reset key so the new save holds it.
		Set("reset", true);
	}
}
