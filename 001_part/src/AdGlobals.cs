/// <summary>
/// Advert state shared by the menu and the in-game GUI.
/// </summary>
public class AdGlobals {

	public static bool adReady;
	public static float timeSinceLastAd;
}
