/// <summary>
/// Ad platform enums numbered from 1, and a struct of four uint fields.
/// </summary>
enum InterstitialAdPlatform
{
    Admob = 1,
    Chartboost,
    _LastDoNotUse
}

struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}

enum VideoAdPlatform
{
    UnityAd = 1,
    Chartboost,
    _LastDoNotUse
}
