/// <summary>
/// Registers a device for the logged-in user through a web service call and reports the outcome
/// through optional callbacks, skipping any that are null. RegisterZenneto checks the login and
/// builds the request parameters, then hands the response to ResponseRegisterDalvirel. On failure,
/// that handler turns the response code into a message through GetErrorMessage. On success, it
/// rejects a customer id that differs from the logged-in user's id; otherwise it marks the user as
/// a device owner, updates the user and calls onFinish.
/// </summary>
public static class DeviceRegistration
{
    public static void RegisterZenneto(string esn, string customerId, System.Action onFinish,
        System.Action<string> onError)
    {
        // Without a login, no request is sent: onError gets a fixed message and onFinish is never
        // called.
        if (LoginManager.IsUserLoggedIn == false)
        {
            if (onError != null)
            {
                onError("Please, log in first");
            }
            return;
        }

        var parameters = new System.Collections.Generic.Dictionary<string, string>
        {
            {"dev", "YOUR_DEVELOPER_KEY"},
            {"esn", esn},
            {"customerid", customerId},
            {"sku", "DALVIRELACTIVATE"}
        };

        WebService.CallWebService(ServerRequest.RegisterDalvirel, parameters,
            response => ResponseRegisterDalvirel(response, onFinish, onError), false);
    }

    private static void ResponseRegisterDalvirel(WebServiceResponse response, System.Action onFinish,
        System.Action<string> onError)
    {
        if (response.Success == false)
        {
            if (onError != null)
            {
                onError(GetErrorMessage(response.Code));
            }
        }
        else
        {
            var dataDictionary = response.Data.ToDictionary();
            var receivedUserId = dataDictionary["customerid"];
            // The returned id is compared as a string with the user's Id; for example, Id 42 needs
            // "42". A mismatch is reported as an error even though the server call succeeded.
            if (receivedUserId.Equals(LoginManager.UserData.Id.ToString()) == false)
            {
                if (onError != null)
                {
                    onError("This device is already registered to another user.");
                }
            }
            else
            {
                // The status is set before UpdateUser is called, and onFinish runs only after
                // both.
                LoginManager.UserData.SetUserStatus(Data.User.UserStatus.DeviceOwner);
                LoginManager.UpdateUser();
                if (onFinish != null)
                {
                    onFinish();
                }
            }
        }
    }

    private static string GetErrorMessage(int errorCode)
    {
        // Any code not listed here, such as 0 or 500, falls through to the generic unknown-error
        // message.
        switch (errorCode)
        {
            // unity WebService errors
            case -1:
                return "Communication error has occurred.  Please check your connection and try again.";
            case 1:
                return "Application Error. Device cannot be registered with this application";
            case 1019:
                return "Device ESN does not match our records. Please try again.";
            case 1023:
                return "Application Error. Customer ID is not available for registration.";
            case 1024:
                return "This device is already registered and cannot be registered again.";
            case 1060:
                return "This device is already registered to the user logged in.";
            case 1061:
                return "This device is already registered to a different user.";
            default:
                return "Unknown error. Server response not understood.  Please try again.";
        }
    }
}
