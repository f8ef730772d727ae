/*
 * Checks the main menu across starts that share one prefs file: the defaults written on first
 * launch, the values kept on later starts, and the language choice with its translated texts. It
 * also checks the saved sound volume and the blinking title and credits panel. Reads go through
 * PlayerPrefs, ZPlayerPrefs and the shown Text components.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void FirstLaunchSetsDefaultsAndTheNextStartKeepsWhatWasSaved()
    {
        Start();
        Wait(1);
        Assert.Equal("0", TextOf("Money"));
        Assert.Equal("true", PlayerPrefs.GetString("AlreadyConnected"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("SoundsVolume"));
        // The first launch stores adsFrequency 2, and the analytics event logs that as
        // Every3Games.
        Assert.Equal(2, PlayerPrefs.GetInt("adsFrequency"));
        Assert.Equal(0, PlayerPrefs.GetInt("endlessHighScore"));
        foreach (string drawing in new[] { "test0", "test2", "test3" })
            Assert.All(PlayerPrefsX.GetColorArray(drawing), c => Assert.Equal(Color.white, c));
        Assert.Equal(100, PlayerPrefsX.GetColorArray("test0").Length);
        Assert.Equal(1, Count("Analytics event adsFrequency {adsFreq: Every3Games}"));

        ZPlayerPrefs.SetInt("Money", 70);
        PlayerPrefs.SetInt("adsFrequency", 4);
        Start();
        Wait(1);
        Assert.Equal("70", TextOf("Money"));
        Assert.Equal(4, PlayerPrefs.GetInt("adsFrequency"));
        // Still one match after the second Start, which kept the stored frequency 4, so the event
        // is sent only when the defaults are first written.
        Assert.Equal(1, Count("Analytics event adsFrequency"));
    }

    [Fact]
    public void LanguageChoiceTranslatesTextsAndIsKeptAtTheNextStart()
    {
        Start();
        Click("OpenSettings");
        // Picking option 1 and reopening the settings gives the label in that language.
        Click("LanguageDropdown", "1");
        Click("CloseSettings");
        Click("OpenSettings");
        Assert.Equal("Langue:", TextOf("LanguageLabel"));
        Start();
        Click("OpenSettings");
        // After a new Start the dropdown shows option 1 again, so the choice was stored.
        Assert.Equal(1, Get<Dropdown>("LanguageDropdown").value);
        Assert.Equal("Langue:", TextOf("LanguageLabel"));
        Click("LanguageDropdown", "2");
        Click("CloseSettings");
        Click("OpenSettings");
        Assert.Equal("言語：", TextOf("LanguageLabel"));
    }

    [Fact]
    public void EveryTextOfTheSceneHasAKeyInEachLanguage()
    {
        for (int language = 0; language < 3; language++)
        {
            // The language is stored before Start, so the scene is built in that language from the
            // first frame.
            PlayerPrefs.SetInt("currentLanguage", language);
            Start();
            foreach (string panel in new[] { "OpenSettings", "OpenCredits", "Fight", "Store" }) Click(panel);
            Assert.Equal(LocalizationClass.wordList["Online"][language], Get<Text>("Online/0").text);
            Assert.Equal(LocalizationClass.wordList["Sounds volume:"][language], TextOf("VolumeLabel"));
        }
        // Log output piles up over all three starts, so no line of any run may mention an
        // exception.
        Assert.Equal(0, Count("Exception"));
    }

    [Fact]
    public void VolumeIsSavedAndShownWhenTheSettingsReopen()
    {
        Start();
        Click("OpenSettings");
        Click("VolumeSlider", "0.5");
        Click("CloseSettings");
        Click("OpenSettings");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("SoundsVolume"));
        Assert.Equal(0.5f, Get<Slider>("VolumeSlider").value);
    }

    [Fact]
    public void SmallScreensBlinkOpenLinksAndHideTheMoneyPanel()
    {
        Start();
        Color first = Get<Text>("Title").color;
        Wait(0.6f);
        // The title colour changes within 0.6 seconds, so it blinks.
        Assert.NotEqual(first, Get<Text>("Title").color);
        Click("OpenCredits");
        // The money panel is hidden while the credits are open and comes back when they close.
        Assert.False(Active("MoneyPanel"));
        Click("DeveloperLink");
        Assert.Equal(1, Count("OpenURL: https://example.com/developer"));
        Click("CloseCredits");
        Assert.True(Active("MoneyPanel"));
    }
}
