/// <summary>
/// Defines field-name strings as compile-time constants in three groups: session, dev key, esn and
/// data; username, hashed password and customer id; and status with firmware and software versions.
/// </summary>
internal static class RequestFields
{
    public const string Session = "session";
    public const string DevKey = "dev";
    public const string Esn = "esn";
    public const string Data = "data";

    public const string UserName = "username";
    public const string HashedPassword = "hashedpw";
    public const string CustomerId = "customerid";

    public const string Status = "status";
    public const string FirmwareVersion = "firmwareversion";
    public const string SoftwareVersion = "softwareversion";
}
