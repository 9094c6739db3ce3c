// Stand-in for the device's app list that the ad SDK asks: the apps that the host says are
// installed.
using System.Collections.Generic;

public class AdListener
{
	static AdListener instance;
	public readonly List<string> installedApps = new List<string>();

	public static AdListener Instance()
	{
		if (instance == null)
			instance = new AdListener();
		return instance;
	}

	public static void Reset()
	{
		instance = null;
	}

	public bool CheckIfAppInstalled(string urlSchema)
	{
		return installedApps.Contains(urlSchema);
	}
}
