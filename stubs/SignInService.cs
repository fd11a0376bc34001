// Stand-in for the sign-in service and its login screen (not the service): the host signs in a
// user given on its command line. The account is the stored user of that name, or a new one.
using System.Linq;
using Data;

public static class SignInService
{
    public static User SignIn(string firstName, string lastName)
    {
        var user = DatabaseManager.GetAll<User>().FirstOrDefault(u => u.FirstName == firstName && u.LastName == lastName)
            ?? new User { Id = DatabaseManager.NextId<User>(), FirstName = firstName, LastName = lastName };
        DatabaseManager.InsertOrUpdate(user);
        LoginManager.UserData = user;
        return user;
    }
}
