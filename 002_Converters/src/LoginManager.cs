/// <summary>
/// The signed-in user, set by sign-in; null when nobody is signed in.
/// </summary>
public static class LoginManager
{
    public static Data.User UserData { get; set; }

    public static bool IsUserLoggedIn
    {
        get { return UserData != null; }
    }
}
