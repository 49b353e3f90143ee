/*
 * Builds a key-to-text dictionary for one language from a CSV supplied by RemoteFilesData, and
 * serves lookups from it. OnLanguageChange subscribers are notified after each successful load.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour {

	public static LocalizationManager instance;
	public delegate void LanguageChangeHandler();
	public event LanguageChangeHandler OnLanguageChange;
	private Dictionary<string, string> localizedText;
	private bool isReady = false;
	private string defaultLanguage = "English";
	private string defaultKey = "Key";
	public List<string> supportedList;

	void Awake(){
		if (instance == null) {
			instance = this;
			GetDictionary (RemoteFilesData.GetLanguageData ());
            DontDestroyOnLoad(gameObject);
		} else if (instance != null) {
			Destroy (gameObject);
		}
	}

	public string GetLocalizedValue(string key)
	{
		// Before any load, the key itself is returned. Missing keys come back with underscores
		// turned into spaces, so "PLAY_AGAIN" becomes "PLAY AGAIN".
		string result = key;
		if (localizedText != null) {
			if (localizedText.ContainsKey (key)) {
				result = localizedText [key];
			} else {
				result = key.Replace ("_", " ");
			}
		}

		return result;
	}

	public bool GetIsReady()
	{
		return isReady;
	}

	public bool GetDictionary(string csvText, string langID = null)
	{
		// In this grid, the first index is the column. Each non-empty header cell names a
		// language, and the "Key" column holds the lookup keys.
		string[,] arr = CSVReader.SplitCsvGrid (csvText, true);

		if (arr.Length > 0) {

			if (string.IsNullOrEmpty (langID)) {
				langID = Configuration.GetLanguageID ();
			}
			// The language comes from the argument first, then the saved configuration, then the
			// system language, with Chinese mapped to ChineseSimplified. English is used when none
			// of these is in the CSV.
			if (string.IsNullOrEmpty (langID)) {
				if (Application.systemLanguage == SystemLanguage.Chinese) {
					langID = SystemLanguage.ChineseSimplified.ToString();
				} else {
					langID = Application.systemLanguage.ToString ();
				}
			}
			
			string keyString = defaultKey;
			localizedText = new Dictionary<string, string> ();

			supportedList = new List<string> ();
			List<int> columns = new List<int> ();
			int keyID = 0;
			int langIDX = 0;
			for (int i = 0; i < arr.GetUpperBound(0); i++) {
				string lang = arr [i, 0].Trim ();
				if (lang != string.Empty) {
					if (lang == keyString) {
						keyID = i;
					}
						
					supportedList.Add (lang);
					columns.Add (i);
				}
			}

			langIDX = supportedList.IndexOf (langID);

			if (langIDX < 0) {
				langIDX = supportedList.IndexOf (defaultLanguage);
			}

			if (keyID >= 0 && langIDX >= 0) {
				for (int j = 0; j < arr.GetUpperBound (1); j++) {
					if (arr [keyID, j] != string.Empty) {
						// Literal "\n" sequences become real line breaks. A repeated key makes
						// Dictionary.Add throw.
						localizedText.Add (arr [keyID, j], arr [columns [langIDX], j].Replace ("\\n", "\n"));
					}
				}
			}

			isReady = true;
			if (OnLanguageChange != null) {
				OnLanguageChange ();
			}

			return true;
		}
		return false;
	}
}
