namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// The sign-in providers; each is sent to the server as its int.
    /// </summary>
    public enum AuthenticationProvider
    {
        GOOGLE
    }
}
