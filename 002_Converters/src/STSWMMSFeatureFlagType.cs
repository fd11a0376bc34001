/// <summary>
/// The features that membership grants.
/// </summary>
public enum STSWMMSFeatureFlagType
{
    Settings_GolferOrientation
}
