/*
 * The signed-in user's record, which LoginManager.UserData holds while someone is signed in.
 */
namespace Data
{
    public class User : DataEntry
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
