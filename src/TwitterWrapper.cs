/*
 * Posts a status update to Twitter for a high score, an achievement or any given text, but only
 * when the game setting enables it. The public methods build a localized message and start a
 * coroutine on a MonoBehaviour. The coroutine sends the request with the stored login and reports
 * either success or the error text as a GUI message.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
#pragma warning disable 0219

public class TwitterWrapper
{
    public static void TryTweetHighScore(string PlayerName, string ScoreType, long Score)
    {
        if (!Game.Instance.GameSettings.IsTwitterEnabled) return;
        // The score is formatted with digit grouping, so 1234567 becomes "1,234,567" under a
        // culture that groups with commas.
        string Tweet = Language.Current.GetValue("TwitterScoreP1") + ScoreType +
                       Language.Current.GetValue("TwitterScoreP2") + Score.ToString("#,##0") +
                       Language.Current.GetValue("TwitterScoreP3");
        TwitterWrapper.TryTweetAsync(MainCameraLogic.Instance, Tweet);
    }

    public static void TryTweetAchievement(string PlayerName, string Achievement)
    {
        if (!Game.Instance.GameSettings.IsTwitterEnabled) return;
        string Tweet = Language.Current.GetValue("TwitterAchievementP1") + Achievement +
                       Language.Current.GetValue("TwitterAchievementP2");
        TwitterWrapper.TryTweetAsync(MainCameraLogic.Instance, Tweet);
    }

    /// <summary>
    /// The setting is checked again here because this method can be called directly. The coroutine
    /// runs on Behavior, so it stops if that object is destroyed.
    /// </summary>
    public static void TryTweetAsync(MonoBehaviour Behavior, string Tweet)
    {
        if (!Game.Instance.GameSettings.IsTwitterEnabled) return;
        Behavior.StartCoroutine(TwitterWrapper.TryTweetAsyncInner(Tweet));
    }

    private static IEnumerator TryTweetAsyncInner(string Tweet)
    {
        string loginName = "";
        byte[] encToSend = null;
        Hashtable twitHeader = new Hashtable();
        bool continueProcessing = true;
        // Setup sits in its own try/catch with a flag because C# does not allow yield return
        // inside a try block that has a catch. Any failure here drops the tweet without a message.
        try
        {
            // The credentials go out as HTTP Basic auth: "login:password" encoded as UTF-8, then
            // as Base64.
            loginName = Convert.ToBase64String(Encoding.UTF8.GetBytes(Game.Instance.GameSettings.Twitter_Login + ":" +
                                                                      Game.Instance.GameSettings.Twitter_Password));
            // The body is form-encoded, with the tweet percent-escaped.
            encToSend = Encoding.UTF8.GetBytes("status=" + Uri.EscapeDataString(Tweet));
            twitHeader.Add("Authorization", "Basic " + loginName);
        }
        catch
        {
            continueProcessing = false;
        }

        if (continueProcessing)
        {
            // Passing post data makes WWW send a POST. Yielding it resumes the coroutine once the
            // request finishes, and error is null only on success.
            using (WWW twit = new WWW("https://twitter.com/statuses/update.xml", encToSend, twitHeader))
            {
                yield return twit;
                if (twit.error == null)
                {
                    ZenmevelGUIManager.Instance.AddMessage(
                        Language.Current.GetValue("SentTweet") + " " + Game.Instance.GameSettings.Twitter_Login + Tweet,
                        false);
                }
                else
                    ZenmevelGUIManager.Instance.AddMessage(Language.Current.GetValue("TweetError") + " " + twit.error, false);
            }
        }
    }
}
