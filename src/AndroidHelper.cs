/*
 * Creates a new Java IapManager object through Unity's Android bridge on every call.
 */
using UnityEngine;

public class AndroidHelper
{
	const string IapManagerClass = "com.game.iap.IapManager";

	public static AndroidJavaObject getIapManagerAndroidObject()
	{
		return new AndroidJavaObject(IapManagerClass);
	}
}
