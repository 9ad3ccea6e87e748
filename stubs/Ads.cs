// Stand-in for the advert services (not rebuilt): no advert is ever loaded or made ready.
using System.Collections;
using UnityEngine;

namespace FOG2.Enums { public enum AdSize { s, m, l } }

namespace MELRATEC.Enums { public enum AdSize { Small_320_50, Banner_320_50 } }

public class AdInfo
{
	public string AdUrl = string.Empty;
}

public class IAS : MonoBehaviour
{
	public Texture2D LoadedAdTexture;
	public AdInfo LoadedAdInfo = new AdInfo();

	public IEnumerator GetAdvert(FOG2.Enums.AdSize size) { yield break; }
	public IEnumerator GetAdvert(MELRATEC.Enums.AdSize size) { yield break; }
}

public class AdmobAd
{
	static AdmobAd instance;
	public static AdmobAd Instance() { return instance ?? (instance = new AdmobAd()); }
	public void LoadInterstitialAd(bool test) { Debug.Log("Interstitial requested"); }
	public void ShowInterstitialAd() { Debug.Log("Interstitial shown"); }
}
