/*
 * Checks whether the player already follows the game's social page and grants bombs if so. Players
 * whose system language is Russian are checked against VK group membership, and everyone else
 * against their Facebook page likes. LikeUs is the entry point, and the later steps run through
 * login, init and response callbacks. PlayerPrefs carries the state between runs: FacebookLiked
 * marks a grant on either network, and GoneToPage records whether the page was already opened for
 * the player.
 */
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using JsonFx.Json;
using JsonFx.Serialization;
namespace AssemblyCSharp
{
	/// <summary>
	/// Target for JsonFx deserialization of a groups.isMember reply: the JSON "response" property
	/// maps onto the integer property of the same name.
	/// </summary>
	public class ResponseResult
	{
		public ResponseResult ()
		{
		}
		public int response {
			get ;
			set ;
		}
	}


	public class SocialMedia : MonoBehaviour
{
		public BombButtonScript bombScript;
		/// <summary>
		/// Set only by the VK path. It keeps the membership check from running again on later auth
		/// changes and keeps the VK reward from being granted twice.
		/// </summary>
		public bool bombGived = false;
		public com.playGenesis.VkUnityPlugin.VkApi vkapi;
		public GameController gameController;
		public UILabel debugLabel;
	
		/// <summary>
		/// Number of bombs granted through the bomb script's change-count event once a like or
		/// membership is confirmed.
		/// </summary>
		public int PageLikeBombCount=30;	

		// Use this for initialization
		void Start () {
			// VK events are subscribed only for Russian-language systems, so the VK callbacks
			// never fire elsewhere.
			if (Application.systemLanguage == SystemLanguage.Russian) {
				vkapi.VkAuthStateChanged += VkAuthenticationChanged;
				vkapi.VkResponseRecieved += OnVkResponseRecieved;
			}

	}
	
		private void SetInit(){
			// Without a session the user_likes permission is requested first. The login callback
			// then runs the same likes query once the player is signed in.
			if(FB.IsLoggedIn){
				FB.API("/me/likes/YOUR_FACEBOOK_PAGE_ID", Facebook.HttpMethod.GET, QueryResult);
			}else{
				FB.Login("user_likes", LoginCallback);				
			}

		}
	
		private void OnHideUnity(bool gameShown)
		{
		}

		/// <summary>
		/// A login that is cancelled or fails leaves FB.IsLoggedIn false, so nothing further
		/// happens.
		/// </summary>
		private void LoginCallback(FBResult result){
			if(FB.IsLoggedIn){
				FB.API("/me/likes/YOUR_FACEBOOK_PAGE_ID", Facebook.HttpMethod.GET, QueryResult);
			}
		}
	
		private void QueryResult(FBResult result)
		{
		// On error the text is shown and nothing is granted.
		if (result.Error != null)
		{

			debugLabel.text = result.Error;
			return;
		}

		debugLabel.text = result.Text;
		// The query asks only for the player's likes of the one page, so a non-empty data list
		// means that page is liked.
		var reply = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
		object data;
		if (reply.TryGetValue("data", out data))
		{
			var likedPages = (List<object>) data;
			if (likedPages.Count == 0)
			{
				// A GoneToPage value of 2 becomes 3 without opening the page again. Any other
				// value becomes 1 and the page is opened in the browser.
				if (PlayerPrefs.GetInt("GoneToPage",0) == 2) {
					PlayerPrefs.SetInt("GoneToPage",3);
					PlayerPrefs.Save();
				}
				else {
					PlayerPrefs.SetInt("GoneToPage",1);
					PlayerPrefs.Save();
					Application.OpenURL("https://www.facebook.com/pages/ExamplePage/YOUR_FACEBOOK_PAGE_ID");
				}
			}
			else
			{
				PlayerPrefs.SetInt("FacebookLiked",1);
				PlayerPrefs.Save();
				gameController.OnLike();
				PlayerPrefs.SetInt("GoneToPage",3);
				PlayerPrefs.Save();
				
				//subscribe to events
				bombScript.FireChangeBombCount+=new BombButtonScript.ChangeBombCountHandler(bombScript.ChangeBombCount);
				bombScript.OnFireChangeBombCount(PageLikeBombCount);
				
				
			}
		}

		}

		private void CheckIfVkIsLiked(){
		// The request carries the current token's user id. The reply comes back through the
		// VkResponseRecieved event, not as a return value.
		string method = "https://api.vk.com/method/groups.isMember?group_id=YOUR_VK_GROUP_ID&user_id="+VkApi.currentToken.user_id;
		StartCoroutine(vkapi.Call(method, VkApiMethods.groups_isMember));
			
		
		}


		private void VkAuthenticationChanged(object sender,VKAuthStateArgs vkstateArgs){
			if(!string.IsNullOrEmpty(VkApi.currentToken.user_id) && !bombGived){
				//we have the token of the user, let's do something for him/her ( check if it likes us, etc;
				CheckIfVkIsLiked();

			}
		}
	
		private void OnVkResponseRecieved (object sender, VkResponseArgs e)
		{

			// Every VK reply arrives on this handler, so replies to methods other than
			// groups.isMember are ignored.
			if(e.method == VkApiMethods.groups_isMember){
				if(!string.IsNullOrEmpty(VkApi.currentToken.user_id) && !doesResponseContainError(e.response)){
					JsonReader reader = new JsonReader();
					 
					ResponseResult membership = reader.Read<ResponseResult>(e.response );
					// VK answers 1 for a member. Any other value takes the same not-liked path as
					// the Facebook query.
					if( membership.response == 1){

						PlayerPrefs.SetInt("FacebookLiked",1);
						PlayerPrefs.Save();
						gameController.OnLike();
						PlayerPrefs.SetInt("GoneToPage",3);
						PlayerPrefs.Save();
						if(!bombGived){
							 bombGived=true;
							//hediyeyi ekle
							bombScript.FireChangeBombCount+=new BombButtonScript.ChangeBombCountHandler(bombScript.ChangeBombCount);
							bombScript.OnFireChangeBombCount(PageLikeBombCount);
						}

					}else {
						if (PlayerPrefs.GetInt("GoneToPage",0) == 2) {
							PlayerPrefs.SetInt("GoneToPage",3);
							PlayerPrefs.Save();
						}else {
						PlayerPrefs.SetInt("GoneToPage",1);
						PlayerPrefs.Save();
						Application.OpenURL("http://vk.com/examplegroup");
						}
					}
				}

			}

			


		}

	/// <summary>
	/// Once FacebookLiked exists, no network call is made at all. On the Facebook side, FB.Init
	/// must complete before SetInit may call FB.API or FB.Login.
	/// </summary>
	public void LikeUs(int fromFailView = 1){
			MusicManager.instance.PlayButtonSound();
			PlayerPrefs.SetInt("FromFailView",fromFailView);
			PlayerPrefs.Save();
			if(PlayerPrefs.HasKey("FacebookLiked")){
				//already like it
			}else{
				if(Application.systemLanguage==SystemLanguage.Russian){
					PlayerPrefs.SetInt("GoneToPage",0);
					PlayerPrefs.Save();
					CheckIfVkIsLiked();
				}else{
				FB.Init(SetInit, OnHideUnity);
				}
				
			}
		}

		public void CheckIsLiked(){
			if(Application.systemLanguage==SystemLanguage.Russian){
				CheckIfVkIsLiked();
			}else {
				// Calls the Graph API directly, so it relies on FB.Init and a login having already
				// happened through LikeUs.
				FB.API("/me/likes/YOUR_FACEBOOK_PAGE_ID", Facebook.HttpMethod.GET, QueryResult);
			}
			}
	


	/// <summary>
	/// Returns true only when the reply parses into an error object whose error_code is non-empty.
	/// A reply with no error object counts as success.
	/// </summary>
	private bool doesResponseContainError(string resp){
			JsonReader reader = new JsonReader();
			
			ErrorContainer errorContainer = reader.Read<ErrorContainer>(resp );
			
			if(errorContainer.error != null && !string.IsNullOrEmpty(errorContainer.error.error_code)){
			return true;

			}
			return false;


		}
		
	}
}
