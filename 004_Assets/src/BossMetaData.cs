/// <summary>
/// Plain data holder pairing a shire identifier with a battle amount.
/// </summary>
public class BossMetaData
{
    public string shireId;
    public int battleAmount;
}
