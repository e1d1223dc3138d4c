/// <summary>
/// Body for the reward-switch request: an id, a sign and its timestamp.
/// </summary>
public class HttpRedBag
{
    public int id;

    public string sign;

    public string time;
}
