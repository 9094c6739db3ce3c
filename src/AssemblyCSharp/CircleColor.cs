namespace AssemblyCSharp
{
	// In this order: Circle.GetValues() and Circle.GetColor(int) index it 0..4.
	public enum CircleColor
	{
		Blue,
		Green,
		Purple,
		Orange,
		Yellow
	}
}
