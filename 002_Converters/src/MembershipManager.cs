/// <summary>
/// Whether the player's membership grants a feature, as the membership service answers.
/// </summary>
public static class MembershipManager
{
    public static bool GetAccess(STSWMMSFeatureFlagType feature)
    {
        return MembershipService.HasAccess(feature.ToString());
    }
}
