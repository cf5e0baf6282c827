/// <summary>
/// What a server call answers: a result code, an error text and the data.
/// </summary>
[System.Serializable]
public class ReturnResult<T>
{
    public int resultCode;
    public string error;
    public T data;
}
