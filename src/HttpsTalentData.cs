/// <summary>
/// A sign string paired with a time stored as an integer.
/// </summary>
public class HttpsTalentData
{
    public string sign;

    public int time;
}
