/*
 * Named constants used across the game: stored-setting key names, button tags, scene names,
 * resource paths and file names, an animation name, social page identifiers and one integer count.
 */
namespace AssemblyCSharp
{
	public class Fields
	{
		public const string LevelCompleteIndex = "LevelCompleteIndex";

		/// <summary>
		/// The eight button tags form one set: one previous tag, six numbered tags and one next
		/// tag.
		/// </summary>
		public const string PreviousButtonTag = "previousP";

		public const string FirstButtonTag = "1P";

		public const string SecondButtonTag = "2P";

		public const string ThirdButtonTag = "3P";

		public const string ForthButtonTag = "4P";

		public const string FifthButtonTag = "5P";

		public const string SixthButtonTag = "6P";

		public const string NextButtonTag = "nextP";

		public const string MaterialsPath = "Materials/";

		public const string LevelMenuScene = "LevelMenu";

		public const string MainMenuScene = "MainMenu";

		public const string GameScene = "Game";

		public const string ShakeAnimation = "Shake";

		public const string LevelNumberFileName = "btn";

		public const string LevelLockFileName = "lockBtn";

		public const string WhiteCircleFileName = "whitecircle";

		public const string GrayCircleFileName = "graycircle";

		public const string SoundOn = "SoundOn";

		public const string MusicOn = "MusicOn";

		public const string TutorialOn = "TutorialOn";

		public const string Scale = "Scale";

		public const string BombCount = "BombCount";

		/// <summary>
		/// DailyBonusScript stores the index of the last expired bonus day under this key. It
		/// writes -1 when the streak resets, so readers must accept -1.
		/// </summary>
		public const string ExpiredDayCount = "ExpiredDayCount";

		/// <summary>
		/// DailyBonusScript uses literal strings equal to DailyBonusDay, LastDayOpened,
		/// ExpiredDayCount and FacebookLiked instead of these constants. Changing a value here
		/// therefore does not move the data it reads.
		/// </summary>
		public const string DailyBonusDay = "DailyBonusDay";

		/// <summary>
		/// The value under this key is a UTC tick count saved as a string and read back with
		/// long.Parse.
		/// </summary>
		public const string LastDayOpened = "LastDayOpened";

		public const string Bomb = "Bomb";

		public const string DayCount = "DayCount";

		public const string BodyText = "BodyText";

		public const string DailyBonus = "DailyBonus";

		public const string DayExpired = "dayExpired";

		public const string FacebookLiked = "FacebookLiked";

		public const string FacebookPageID = "YOUR_FACEBOOK_PAGE_ID";

		public const string FacebookPageURl = "https://www.facebook.com/pages/SampleGamePage/YOUR_FACEBOOK_PAGE_ID";

		public const string VkPageURL = "http://vk.com/samplegamepage";

		public const int CircleTotalCount = 5;

		public const string GoneToPage = "GoneToPage";

		public const string GroupID = "YOUR_VK_GROUP_ID";

		public const string Level30BombIncreased = "Level30BombIncreased";

		public const string Level50BombIncreased = "Level50BombIncreased";

		public const string Level70BombIncreased = "Level70BombIncreased";

		public const string Level90BombIncreased = "Level90BombIncreased";

		public const string Level100BombIncreased = "Level100BombIncreased";

		public const string Level120BombIncreased = "Level120BombIncreased";

		public const string Level140BombIncreased = "Level140BombIncreased";

		public const string VkLikeCallCount = "VkLikeCallCount";

		public const string FromFailView = "FromFailView";

		public const string FailedGameCenter = "FailedGameCenter";

		public const string MainMenuButton = "MainMenuButton";

		public const string FailedPassCount = "FailedPassCount";
	}
}
