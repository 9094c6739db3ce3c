/*
 * Maps each Badge value to a texture loaded from the tutorial folder under Resources, and returns
 * null for any value without a case.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public static class BadgeController
	{
		public static Texture GetTextureByBadge(Badge badge)
		{
			switch(badge)
			{
				case Badge.Green:
					return Resources.Load("tutorial/green_badge", typeof(Texture)) as Texture;
				case Badge.Yellow:
					return Resources.Load("tutorial/yellow_badge", typeof(Texture)) as Texture;
				case Badge.Purple:
					return Resources.Load("tutorial/purple_badge", typeof(Texture)) as Texture;
				default:
					return null;
			}
		}
	}
}
