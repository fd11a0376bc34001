/// <summary>
/// The clubs of a bag, longest first, and the sprites that picture them.
/// </summary>
public static class Club
{
    public static readonly string[] Names =
    {
        "DR", "3W", "5W", "3H", "4H", "4I", "5I", "6I", "7I", "8I", "9I", "PW", "GW", "SW", "LW"
    };

    public static string GetClubSpriteName(string clubName)
    {
        return "club_" + clubName.ToLowerInvariant();
    }

    public static string GetClubHighresSpriteName(string clubName)
    {
        return GetClubSpriteName(clubName) + "_hr";
    }
}
