using System.Collections.Generic;

/// <summary>
/// What the bag mapping views ask of the bag mapping game.
/// </summary>
public interface IBagMappingGameType
{
    BagMappingGameData GameData { get; }
    IList<BagMappingPointSetup> PointSetups { get; }
    bool IsGameCompleted { get; }

    void ShowSettings();
    void ShowExitPopup();
    void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, float intendedGap, float gapTolerance, bool isLefty, List<BagMappingPointSetup> pointSetups);
    void SetupUpdated(List<BagMappingPointSetup> pointSetups);
    JSONObject GetSavedSetup();
    void ClearSavedSetup();
}
