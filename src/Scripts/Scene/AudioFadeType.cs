/// <summary>
/// The two directions an audio fade can take: in or out.
/// </summary>
public enum AudioFadeType
{
    In,
    Out
}
