/*
 * Names three badge kinds, Green, Yellow and Purple, valued 0, 1 and 2.
 */
namespace AssemblyCSharp
{
	public enum Badge
	{
		Green,
		Yellow,
		Purple
	}
}
