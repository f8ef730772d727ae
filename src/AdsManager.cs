/*
 * Decides when to play video ads from a game counter and a frequency setting, both kept in
 * PlayerPrefs, and plays rewarded videos that add 50 Money when watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{

    /// <summary>
    /// Maps the stored adsFrequency setting (keys 0 to 5) to the counter value that triggers an ad;
    /// 0 turns ads off, and a setting outside these keys throws on lookup.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, int> adsLookup = new System.Collections.Generic.Dictionary<int, int>() { {0, 1}, { 1, 2 }, { 2, 3 }, { 3, 5 }, { 4, 7 }, { 5, 0} };
    private int adsFrequency;
    private int gamesCounter;
    
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // HandleShowResult runs only when the ad was ready; otherwise nothing is shown and no
            // reward is given.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }


    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                ZPlayerPrefs.SetInt("Money", ZPlayerPrefs.GetInt("Money") + 50);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void ShowAd()
    {
        Debug.Log("ShowAd");
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    public void FairAds()
    {
        gamesCounter = PlayerPrefs.GetInt("gamesCounter");
        
        adsFrequency = adsLookup[PlayerPrefs.GetInt("adsFrequency")];
        Debug.Log("This is the " + gamesCounter.ToString() + "th game and ads are shown on game " + adsFrequency.ToString());

        // With setting 1 (value 2) the counter goes 0, 1, 2 and the third call shows the ad and
        // resets it, so ads come every value+1 calls.
        if (adsFrequency != 0 && gamesCounter >= adsFrequency)
        {
            ShowAd();
            gamesCounter = 0;
            PlayerPrefs.SetInt("gamesCounter", gamesCounter);
        }
        else
        {
            gamesCounter++;
            PlayerPrefs.SetInt("gamesCounter", gamesCounter);
        }
    }
}
