using Firebase.Analytics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_ANDROID
using Stores;
#endif
public class Util : MonoBehaviour
{	
	public static void Move(GameObject obj, Vector3 movement)
	{
		obj.transform.position += movement;
	}
	
	public static void GoToGamePlay(string songID = null)
	{
		if(string.IsNullOrEmpty(songID)) songID = CoreData.instance.GetCurrentSong().path;
		
		string themeToLoad = "Theme" + CoreData.GetSelectedTheme(songID);
        Debug.Log(themeToLoad);
        if (!Application.CanStreamedLevelBeLoaded(themeToLoad))
        {
            themeToLoad = "Theme1";
        }
        Debug.Log(themeToLoad);
        SceneFader.instance.FadeTo(themeToLoad, songID);
    }
	
	public static void GoHome()
	{
		SceneFader.instance.FadeTo("Home");
	}
	
	
	public static int Rand (int max)
	{
		return (int) UnityEngine.Random.Range(0f, max + 0.5f);
	}
	
	public static void ShowMessage(string msg, int  setFunc = 0)
	{
		GameObject go = ShowPopUp("MessagePopup");
		if(go != null)
		{
			go.GetComponent<MessagePopup>().Set(msg, setFunc);
		}
	}
	
	public static Material GetBallMaterial (int id)
	{
        if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt))
            return Resources.Load<Material>("BallMaterials1/" + (id + 1));
        else
            return Resources.Load<Material>("BallMaterials/" + (id + 1));
	}

    public static GameObject GetContinueUI()
    {        
        return   Resources.Load<GameObject>("Continue/ContinueUI" + (RemoteCfg.GetInt(RemoteCfg.Key.Continue_UI_Style) + 1));
    }

    public static GameObject GetBallHexagon()
	{
        return Resources.Load<GameObject>("Balls/" + (CoreData.GetSelectedBall() + 1));
    }

    public static int RandomExclude(int start, int end, int exclude)
	{
		int[] nonExcludes = new int[end - start - 1];
		for(int i = start, non_e = 0; i < end; i++)
		{
			if(i != exclude)
			{
				nonExcludes[non_e] = i;
				non_e++;
			}
		}
		
		return nonExcludes[UnityEngine.Random.Range(0, nonExcludes.Length)];
	}
	
	public static string SongToMidi(string path)
	{
		return path.Replace(".mp3", ".bin");
	}

	public static string SongToBoardId(string songId)
	{
        if (RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
        {
			return "Total";
		}

        return songId.Replace(".mp3", string.Empty);
	}

	public static string BoardToSongId(string boardId)
	{
        if (RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
        {
			return "Total";
		}

        if(boardId != "Total")
            return boardId + ".mp3";
        else
            return boardId;
    }
	
	public static string GetAppUrl()
	{
		string urlFormat = "http://play.google.com/store/apps/details?id={0}";
		return urlFormat.Replace("{0}", Application.identifier);
	}
	
	
	
	public static Texture2D RoundTexture (Texture2D sourceTex)
	{
		int height = sourceTex.height;
		int width = sourceTex.width;
		
		float r = (-1 + sourceTex.height / 2);
		float dy = (-1 + sourceTex.height / 2);
		float dx = (-1 + sourceTex.width / 2);
		Color[] clrs = sourceTex.GetPixels(0,0,sourceTex.width, sourceTex.height);

		Texture2D result = new Texture2D(width, height);

		for (int i = 0; i < height * width; i++) {
			int wPos = Mathf.FloorToInt(i / width);
			int hPos = Mathf.FloorToInt(i - (wPos * width));
			
			if(r * r >= (((hPos - dx) * (hPos - dx)) + ((wPos - dy) * (wPos - dy))))
			{
				result.SetPixel(hPos, wPos, clrs[i]);
			}
			else
			{
				result.SetPixel(hPos, wPos, Color.clear);
			}
		}
		
		result.Apply();
		return result;
	}
	
	public static GameObject ShowPopUp(string name)
	{
		GameObject popup = null;
		if(TopBar.instance != null)
		{
			bool ontop = false;
            
            if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt))
                popup = Resources.Load<GameObject>("Prefabs1/" + name);
            else
                popup = Resources.Load<GameObject>("Prefabs/" + name);                
            if (TopBar.instance.overlayCanvas != null)
            {
                popup = Instantiate(popup, TopBar.instance.overlayCanvas.transform);
            }
            else
            {
                popup = Instantiate(popup, TopBar.instance.transform.parent);
            }
            if (ontop) TopBar.instance.transform.SetAsLastSibling();
		}
		
		return popup;
	}
	public static void ShowNeedMore(int x)
    {        
        GameObject go = Util.ShowPopUp("Shop");
        go.GetComponent<Shop>().SetNeedMore(x);
        AdsManager.ShowInterstitialAdControl();
    }
	
	public static void RateUs()
	{
		SoundManager.instance.PlayGameButton();
		
		string url = GetAppUrl();
		
		if(!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
		
		PlayerPrefs.SetInt("RateLater", 99);
		AnalyticHelper.button_click(FIRE_EVENT.Button_Rate_Us);
	}
	
	
	
	public static string GetAndroidExternalStoragePath()
	{
		return SuperpoweredSDK.instance.AndroidSdCardPath();
	}
	
	
	
	public static string Base64Encode(string plainText) 
	{
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
		return System.Convert.ToBase64String(plainTextBytes);
	}
	
	public static string Base64Decode(string base64EncodedData) 
	{
		var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
		return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
	}
	
	public static string FileNameToTitle(string name)
	{
		string result = name.Replace(".mp3", string.Empty).Replace(".MP3", string.Empty).Replace("-", " ").Replace("_", " ").Replace(",", " ");
		if(result.Length > 22)
		{
			result = result.Remove(22) + "...";
		}
		return result;
	}
	
	/// <summary>
	/// The Full name path of the parent folder. Or null if we cant read it.
	/// </summary>
	/// <returns>The parent folder.</returns>
	/// <param name="folder">Folder.</param>
	public static string GetParentFolder(string folder)
	{
		DirectoryInfo directory = new DirectoryInfo(folder);
		if(directory != null && directory.Parent != null)
		{
			return directory.Parent.FullName;
		}
		return null;
	}
	
	
	public static bool CanReadDirectory(string path)
	{
		if(Directory.Exists(path))
		{
			try
			{
				 var di = new DirectoryInfo(path);
					 var dirs = di.GetDirectories(); // Catch anything here
					return true;
			}
			catch
			{
				return false;
			}
		}
		return false;
	}
	
	
	public static Vector3 SetPositionY(Vector3 position, float y)
	{
		position.y = y;
		return position;
	}
	
	public static Vector3 SetPositionX(Vector3 position, float x)
	{
		position.x = x;
		return position;
	}
	
	public static Vector3 SetPositionXY(Vector3 position, float x, float y)
    {		
        position.x = x;
		position.y = y;
		return position;
	}

	public static Vector3 SetPositionXZ(Vector3 position, float x, float z)
    {        
        position.x = x;
        position.z = z;
        return position;
    }

	public static Vector3 SetPositionXZ_Ratio(Vector3 position, float x, float z)
	{
        if (Spawner.s != null && Spawner.s.themeId == 3)
        {
            position.y *= x / position.x;
        }
        position.x = x;
		position.z = z;
		return position;
	}

    public static Vector3 SetPositionX_Ratio(Vector3 position, float x)
    {
        position.y *= x / position.x;
        position.x = x;
        return position;
    }

    public static void UpdateBannerContent(Transform transform)
	{
		RectTransform rect = transform.Find("Scroll View").GetComponent<RectTransform>();
		if(AdsManager.instance.GetBannerStatus() != AdNetwork.BANNER_STATUS.FAILED)
		{
			rect.offsetMin = new Vector2(rect.offsetMin.x,80);
		}
		else
		{
			rect.offsetMin = new Vector2(rect.offsetMin.x,0);
		}
	}
	public static string NumberFormat(int t)
	{
		return string.Format("{0:n0}", t);
	}
	public static string FirstCharToUpper(string input)
	{
		return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
	}
	
	public static string KiloFormat(int num)
	{
		if(num >= 100000000)
			return (num / 1000000D).ToString("0.#M");
		if(num >= 1000000)
			return (num / 1000000D).ToString("0.##M");
		if(num >= 100000)
			return (num / 1000D).ToString("0.#K");
		if(num >= 10000)
			return (num / 1000D).ToString("0.##K");

		
		return num.ToString("#,0");
	}
}
