/*
 * Checks unit handling and one settings screen: the HUD units label, whole-word swapping of unit
 * names and yard-to-meter distances on the shared UnitsConverter, and the WiFiTest screen's panel
 * switching driven by SendMessage.
 */
using UnityEngine;
using Xunit;

public class ScreensTests
{
    [Fact]
    public void UnitLabelsFollowTheUnitsEvenWhileDisabled()
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.BagMapping);
        const string label = "_UI Root (2D)/UI_DialsHUD/TopRightPanel/UnitsLabel";
        Assert.Equal("DISTANCES IN YARDS", Play.Label(label));

        // The label's panel is disabled first, yet the label must still follow the unit switch.
        UIHost.Find("_UI Root (2D)/UI_DialsHUD/TopRightPanel").SetActive(false);
        UnitsConverter.Instance.SetMetric(true);
        Assert.Equal("DISTANCES IN METERS", Play.Label(label));
        Assert.Equal("M", UnitsConverter.CurrentDistanceUnitsShort);

        UnitsConverter.Instance.SetMetric(false);
        Assert.Equal("DISTANCES IN YARDS", Play.Label(label));
    }

    [Theory]
    [InlineData("150 YDS", true, "150 M")]
    [InlineData("YARDS TO PIN", true, "METERS TO PIN")]
    [InlineData("150 M", false, "150 YDS")]
    [InlineData("METERS TO PIN", false, "YARDS TO PIN")]
    [InlineData("MAX YDS", false, "MAX YDS")]
    public void UnitWordsAreReplacedWholeWordsOnly(string text, bool isMetric, string expected)
    {
        UnitsConverter.Instance.SetMetric(isMetric);
        Assert.Equal(expected, UnitsConverter.Instance.GetUnits(text));
        // 150 yards is 137.16 meters (150 × 0.9144), checked to three decimal places; in imperial
        // mode it stays 150.
        Assert.Equal(isMetric ? 137.16f : 150f, UnitsConverter.Instance.GetDistance(150f), 3);
        // Resets to yards, because the converter instance is shared by the tests that follow.
        UnitsConverter.Instance.SetMetric(false);
    }

    [Fact]
    public void WiFiScreenSwapsItsPanelsAndGoesBack()
    {
        Engine.LoadScene("WiFiTest");
        var screen = UIHost.Find("WiFiTest");
        var main = UIHost.Find("WiFiTest/connectedMain");
        var bridged = UIHost.Find("WiFiTest/connectedBridgedConfig");

        screen.SendMessage("SwitchToConfigBridgedMode");
        Assert.True(bridged.activeSelf);
        Assert.False(main.activeSelf);

        screen.SendMessage("Cancel");
        Assert.False(bridged.activeSelf);
        Assert.True(main.activeSelf);

        screen.SendMessage("Back");
        // Back removes the WiFiTest object and leaves a GameManager object in the scene.
        Assert.Null(Engine.Find("WiFiTest"));
        Assert.NotNull(Engine.Find("GameManager"));
    }
}
