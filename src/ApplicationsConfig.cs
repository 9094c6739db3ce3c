using System;
using System.Collections.Generic;

/// <summary>
/// The ad SDK's config as the ad service sends it; saved with BinaryFormatter as config.dat.
/// </summary>
[Serializable]
public class ApplicationsConfig
{
    public float ConfigVersion;

    public List<BannerInfo> banners = new List<BannerInfo>();
}

[Serializable]
public class BannerInfo
{
    public Guid ApplicationId;

    public Guid GroupId;

    public int Priority;

    /// a TypeOfApp as the ad service sends it
    public int AppType;

    public string BannerName;

    public string UrlSchema;

    public string ItunesLink;
}
