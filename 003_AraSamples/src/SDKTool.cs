/*
 * Opens a community group join page on Android by passing a URI to the current Unity activity. The
 * group key is appended to a fixed URL.
 */
using UnityEngine;

public static class SDKTool
{
	public static void AddQQGroup()
	{
		string num = "000000000";
		string key = "YOUR_QQ_GROUP_KEY";
		Share(key);
	}

	public static void Share(string key)
	{
		// These calls go through Unity's Java bridge, so they only work where Android Java classes
		// are available.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// The key is concatenated without escaping, so it must already be valid in a URI.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "mqqopensdkapi://bizAgent/qm/qr?url=http%3A%2F%2Fqm.qq.com%2Fcgi-bin%2Fqm%2Fqr%3Ffrom%3Dapp%26p%3Dandroid%26k%3D" + key);
		intentObject.Call<AndroidJavaObject>("setData", uriObject);

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// startActivity on the current Unity activity hands the intent to whatever app handles the
		// URI scheme.
		jo.Call("startActivity", intentObject);
	}
}
