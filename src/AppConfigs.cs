/*
 * Holds the in-app purchase product IDs for each store, a privacy page address and the text of
 * confirmation prompts, and works out which store the build runs on. Each Iapid_ property asks
 * getPlatformCode for the current store on every read and returns that store's constant. If no
 * store matches, it returns an empty string. getPlatformCode answers Google Play in the macOS or
 * Windows editor. On any other platform it reads a static int from the Android object that
 * AndroidHelper supplies and maps that int to a store.
 */
using UnityEngine;

public class AppConfigs
{
    /**basic info**/
    public enum PlatFormType
    {
        Unity_IOS,
        Unity_GOOGLEPLAY,
        Unity_AMAZON
    };

    /// <summary>
    /// IDs are grouped by store, with one ID per product in each group: unlock all, decorations,
    /// levels and ad removal; the properties below choose one group.
    /// </summary>
    public const string Iapid_Full_IOS = "YOUR_IOS_IAP_ID_UNLOCKALL";
    public const string Iapid_Decoration_IOS = "YOUR_IOS_IAP_ID_DECORATIONS";
    public const string Iapid_Levels_IOS = "YOUR_IOS_IAP_ID_LEVELS";
    public const string Iapid_Ads_IOS = "YOUR_IOS_IAP_ID_NOADS";

    public const string Iapid_Full_GOOGLEPLAY = "YOUR_GOOGLEPLAY_IAP_ID_UNLOCKALL";
    public const string Iapid_Decoration_GOOGLEPLAY = "YOUR_GOOGLEPLAY_IAP_ID_DECORATIONS";
    public const string Iapid_Levels_GOOGLEPLAY = "YOUR_GOOGLEPLAY_IAP_ID_LEVELS";
    public const string Iapid_Ads_GOOGLEPLAY = "YOUR_GOOGLEPLAY_IAP_ID_NOADS";

    public const string Iapid_Full_AMAZON = "YOUR_AMAZON_IAP_ID_UNLOCKALL";
    public const string Iapid_Decoration_AMAZON = "YOUR_AMAZON_IAP_ID_DECORATIONS";
    public const string Iapid_Levels_AMAZON = "YOUR_AMAZON_IAP_ID_LEVELS";
    public const string Iapid_Ads_AMAZON = "YOUR_AMAZON_IAP_ID_NOADS";

    /// <summary>
    /// getPlatformCode runs on every read, so outside the editor each access crosses the Android
    /// bridge and writes a log line.
    /// </summary>
    public static string Iapid_Full{
        get{
            PlatFormType pft = getPlatformCode();
            if(pft == PlatFormType.Unity_IOS)
                return Iapid_Full_IOS;
            else if(pft == PlatFormType.Unity_GOOGLEPLAY)
                return Iapid_Full_GOOGLEPLAY;
            else if(pft == PlatFormType.Unity_AMAZON)
				return Iapid_Full_AMAZON;
			// Reached only when the store value matches none of the three branches, so callers get
			// an empty ID instead of an exception.
			return string.Empty;
        }
    }

	/// <summary>
	/// Same store lookup as Iapid_Full, for the decorations product.
	/// </summary>
	public static string Iapid_Decoration{
        get{
            PlatFormType pft = getPlatformCode();
            if(pft == PlatFormType.Unity_IOS)
                return Iapid_Decoration_IOS;
            else if(pft == PlatFormType.Unity_GOOGLEPLAY)
                return Iapid_Decoration_GOOGLEPLAY;
            else if(pft == PlatFormType.Unity_AMAZON)
				return Iapid_Decoration_AMAZON;
			return string.Empty;
        }
    }

	/// <summary>
	/// Same store lookup as Iapid_Full, for the levels product.
	/// </summary>
	public static string Iapid_Levels{
        get{
            PlatFormType pft = getPlatformCode();
            if(pft == PlatFormType.Unity_IOS)
                return Iapid_Levels_IOS;
            else if(pft == PlatFormType.Unity_GOOGLEPLAY)
                return Iapid_Levels_GOOGLEPLAY;
            else if(pft == PlatFormType.Unity_AMAZON)
				return Iapid_Levels_AMAZON;
			return string.Empty;
        }
    }

	/// <summary>
	/// Same store lookup as Iapid_Full, for the ad-removal product.
	/// </summary>
	public static string Iapid_Ads{
        get{
            PlatFormType pft = getPlatformCode();
            if(pft == PlatFormType.Unity_IOS)
                return Iapid_Ads_IOS;
            else if(pft == PlatFormType.Unity_GOOGLEPLAY)
                return Iapid_Ads_GOOGLEPLAY;
            else if(pft == PlatFormType.Unity_AMAZON)
				return Iapid_Ads_AMAZON;
			return string.Empty;
        }
    }

    public const string Privacy_Url = "http://www.privacy-policy.example/privacy/";
    public const string Net_NotAvailable = "Please connect to internet and try again!";

	//return to Map note
	public const string GoMap_tips = "Are you sure you want to return to the map page?";
	//return to Main Page note
	public const string GoHome_tips = "Are you sure you want to return to the home page?";
	//Go dress room note
	public const string GoDress_tips = "Are you sure you want to return to the dress room?";
	//Skip this level note
	public const string SkipLevel_tips = "You have not used all of the tools! Are you sure you want to skip it? ";
	//Are you sure you want to reset the game
	public const string ResetGame_tips = "Are you sure you want to reset the game?";
	//You have already purchased this package!
	public const string RepeatBuy_tips = "You have already purchased this package!";
	//Please finish previous level
	public const string CompletePreLevel_tips = "Please finish previous level!";

    /// <summary>
    /// Only the macOS and Windows editors short-circuit; every other runtime platform takes the
    /// Android branch.
    /// </summary>
    public static PlatFormType getPlatformCode()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return PlatFormType.Unity_GOOGLEPLAY;
        }
        else
        {
            // Reads the static int field platformCode from the Java-side object, so this call must
            // succeed before any IAP ID can be resolved.
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            Debug.Log("platformCode---------->" + platformCode);
            // Google Play is the starting value, so only 33 changes the result: 32 gives Google
            // Play, 33 gives Amazon, and 0 or any other code stays Google Play.
            PlatFormType pft = PlatFormType.Unity_GOOGLEPLAY;
            switch (platformCode)
            { 
                case 32:
                    pft = PlatFormType.Unity_GOOGLEPLAY;
                    break;
                case 33:
                    pft = PlatFormType.Unity_AMAZON;
                    break;
                default:break;
            }
            return pft;
        }
    }
}
