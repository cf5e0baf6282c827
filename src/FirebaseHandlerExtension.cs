/// <summary>
/// Converts a FirebaseResponse into a ReturnResult&lt;T&gt;: status Done gives result code 0 and
/// any other status gives 99. The error is copied, and the response is cast to T.
/// </summary>
public static class FirebaseHandlerExtension
{
  public static ReturnResult<T> ToReturnResult<T>(this FirebaseResponse res)
  {
    int resultCode = -1;
    switch (res.status)
    {
      case WelviLio.GoogleMusts.FirebaseTaskStatus.Done:
        resultCode = 0;
        break;
      default:
        resultCode = 99;
        break;
    }

    return new ReturnResult<T>
    {
      resultCode = resultCode,
      error = res.error,
      data = (T)res.response
    };
  }
}
