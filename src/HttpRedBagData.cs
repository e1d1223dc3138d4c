/// <summary>
/// Body for the award-data request: a sign and its timestamp.
/// </summary>
public class HttpRedBagData
{
    public string sign;

    public string time;
}
