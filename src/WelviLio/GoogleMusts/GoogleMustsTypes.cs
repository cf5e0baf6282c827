namespace WelviLio.GoogleMusts
{
    /// <summary>
    /// State of a Firebase task as the polling routines see it: Running until a continuation sets
    /// the outcome. Failed is an exception thrown while handling a finished task.
    /// </summary>
    public enum FirebaseTaskStatus
    {
        Running,
        Done,
        Cancelled,
        Faulted,
        Failed
    }

    public enum SocialAuthStatus
    {
        AuthSuccess,
        AuthFailed
    }

    public enum SupportedPlatform
    {
    }

    public delegate void FirebaseResponseCallback(FirebaseResponse response);

    public delegate void GoogleMustsLoginCallback(bool linkSuccess);

    public delegate void SocialLoginCallback(SocialAuthStatus status);
}
