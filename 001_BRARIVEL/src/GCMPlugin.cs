/*
 * Forwards push-notification registration calls to an Android Java plugin object created once,
 * when the class is first used.
 */
using UnityEngine;

public class GCMPlugin
{
	private static AndroidJavaObject obj = new AndroidJavaObject("jp.co.meldavel.gcmplugin.GCMPlugin");
	
	public static void Register(string senderId)
	{
		obj.Call("Register", new object[]{senderId});
	}

	public static string GetRegistrationId()
	{
		return obj.Call<string>("GetRegistrationId");
	}
}
