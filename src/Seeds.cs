/// <summary>
/// Naipes das cartas: os vermelhos antes dos pretos
/// </summary>
public enum Seeds
{
    Hearts,
    Diamonds,
    Spades,
    Clubs
}
