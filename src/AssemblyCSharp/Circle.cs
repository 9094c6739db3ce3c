/*
 * Gives the circle color names in index order, which CircleScript uses as sprite resource names,
 * and a translucent tint for each index, falling back to red for any other index.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public static class Circle
	{
		public static string[] GetValues()
        {
			string[] values = {
				CircleColor.Blue.ToString(), 
				CircleColor.Green.ToString(), 
				CircleColor.Purple.ToString(), 
				CircleColor.Orange.ToString(),
				CircleColor.Yellow.ToString()
			};
			return values;
        }
		
		public static Color GetColor(int index)
		{
			switch(index)
			{
				//B
				case 0:
					// Channels are written as 0–255 and divided by 255f into Unity's 0–1 range,
					// e.g. 20/255f ≈ 0.078; alpha 0.8 keeps every tint slightly see-through.
					return new Color(20 / 255f, 111 / 255f, 244 / 255f, 0.8f);
				//G
				case 1:
					return new Color(42 / 255f, 141 / 255f, 7 / 255f, 0.8f);
				//P
				case 2:
					return new Color(132 / 255f, 0 / 255f, 164 / 255f, 0.8f);
				//O
				case 3:
					return new Color(255 / 255f, 78 / 255f, 0 / 255f, 0.8f);
				//Y
				case 4:
					return new Color(235 / 255f, 232 / 255f, 8 / 255f, 0.8f);
			    //Default Red
			    default:
				    return new Color(255 / 255f, 0 / 255f, 0 / 255f, 0.8f);
			}
		}
	}
}
