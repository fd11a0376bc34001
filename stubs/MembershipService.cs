// Stand-in for the membership service (not the service): it answers "no access" to every
// feature. Only a test's own call may grant one.
using System.Collections.Generic;

public static class MembershipService
{
    static readonly HashSet<string> _granted = new HashSet<string>();

    public static bool HasAccess(string feature)
    {
        return _granted.Contains(feature);
    }

    public static void GrantForTest(string feature, bool granted)
    {
        if (granted)
            _granted.Add(feature);
        else
            _granted.Remove(feature);
    }
}
