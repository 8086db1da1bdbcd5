/*
 * Wraps Unity's PlayerPrefs, saving to disk right after every write. SetInt stores an integer as
 * the text "hash$value" under a key made of the key's hash digits followed by the key itself.
 * GetInt reads that derived key and parses the part after the '$'. Strings are stored under the
 * plain key, and Reset deletes every stored preference.
 */
using UnityEngine;

public static class KTPlayerPrefs
{

		public static void SetInt(string key, int val)
		{
				PlayerPrefs.SetString(GetKey(key), GetValue(val));
				PlayerPrefs.Save();
		}

		public static int GetInt(string key)
		{
				return GetActualValue(key);
		}

		public static void SetString(string key, string val)
		{
				PlayerPrefs.SetString(key, val);
				PlayerPrefs.Save();
		}

		public static string GetString(string key)
		{
				return PlayerPrefs.GetString(key);
		}

		public static void Reset()
		{
				PlayerPrefs.DeleteAll();
				PlayerPrefs.Save();

		}

		static int GetActualValue(string key)
		{
				string val = PlayerPrefs.GetString(GetKey(key));

				if (val != null)
				{
						string[] components = val.Split('$');

						// A missing key reads back as the empty string, which splits into a single
						// component, so GetInt returns 0.
						if (components.Length > 1)
						{
								string newVal = components[1];
								int thisRetVal = 0;
								// If the part after the '$' is not a number, TryParse leaves
								// thisRetVal at 0.
								int.TryParse(newVal, out thisRetVal);
								return thisRetVal;
						}
						else
						{
								return 0;
						}
				}
				else
				{
						return 0;
				}

				
		}

		static string GetKey(string key)
		{
				string retVal = string.Empty;
				retVal = string.Empty + key.GetHashCode() + key;
				return retVal;
		}

		static string GetValue(int val)
		{
				string retVal = string.Empty;
				retVal = string.Empty + string.Empty + val.GetHashCode() + "$" + val;
				return retVal;
		}
}
