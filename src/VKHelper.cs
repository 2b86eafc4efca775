/*
 * Static helpers for VK login state, score submission and opening a public page. The login check
 * and score submission both treat a missing API instance the same as a logged-out user.
 */
using System.Collections;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;

public class VkHelper
{
	public static bool IsNeedShowLoginScreen()
	{
      // A missing VkApiInstance counts as logged out, as in TrySubmitScore.
      if (VkApi.VkApiInstance && VkApi.VkApiInstance.IsUserLoggedIn)
           return false;
      return true;
   }
 
   public static void IncAttemptLoginScreenShow()
   {
   }
 
   /// <summary>
   /// This coroutine loads the current user with a null id list, then sends the score under the
   /// first returned user's id. It ends silently when the user is not logged in, when the load
   /// reports an error, or when no user comes back.
   /// </summary>
   public static IEnumerator TrySubmitScore(int score)
   {
      if (!VkApi.VkApiInstance || !VkApi.VkApiInstance.IsUserLoggedIn)
         yield break;

      VkUsersLoader currentUserLoader = new VkUsersLoader();
      yield return currentUserLoader.Load(null);
      if (!string.IsNullOrEmpty(currentUserLoader.Error))
         yield break;

      if (currentUserLoader.VkUserList == null || currentUserLoader.VkUserList.Count == 0)
         yield break;

      VkSendScoreLoader loader = new VkSendScoreLoader();
      yield return loader.Send(currentUserLoader.VkUserList[0].id.ToString(), score);
   }
 
   /// <summary>
   /// Returns true only when it switches to the account login screen.
   /// </summary>
   public static bool TryShowLoginScreen()
   {
      if (!IsNeedShowLoginScreen())
         return false;

      ScreenController.instance.SelectScreen<AccountLogInScreen>(false);
      return true;
   }

   public static void OpenVkPublicPage(int publicId)
   {
      // The public id is formatted into the page URL.
      Application.OpenURL(string.Format("http://vk.com/public{0}", publicId.ToString()));
   }
}
