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
					return new Color(20, 111, 244, 0.8f);
				//G
				case 1:
					return new Color(42, 141 , 7, 0.8f);
				//P
				case 2:
					return new Color(132, 0 , 164, 0.8f);
				//O
				case 3:
					return new Color(255, 78, 0 , 0.8f);
				//Y
				case 4:
					return new Color(235, 232 , 8, 0.8f);
			    //Default Red
			    default:
				    return new Color(255, 0 , 0, 0.8f);
			}
		}
	}
}
