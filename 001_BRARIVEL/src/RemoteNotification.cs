#if (UNITY_ANDROID && !UNITY_EDITOR)
using System.Collections.Generic;

using UnityEngine;

public class RemoteNotification
{	
	public static void Register()
	{
		if (string.IsNullOrEmpty(RemoteNotification.GetRegistrationId()))
		{
			GCMPlugin.Register("YOUR_GCM_SENDER_ID");
		}
	}
	
	public static string GetRegistrationId()
	{
		return GCMPlugin.GetRegistrationId();
	}
	
	public static void ClearBadge() {}
	
	public static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {}
}

#endif
