namespace Vikings_Summoner;

public enum VS_SfxLanguageMode
{
    English,
    Portuguese_Brazilian
}
