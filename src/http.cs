/// <summary>
/// Request body holding only an id; GetAppVersion sends it with id 11.
/// </summary>
public class http
{
    public int id;
}
