/// <summary>
/// pontuações do jogo:
/// top tab - 5 pontos
/// tab tab - 5 pontos
/// tab top - 5 pontos
/// top bottom - top
/// </summary>
public class Points
{
    /// <summary>
    /// Values are bytes, so each one must stay within 0 to 255.
    /// </summary>
    public const byte wasteToTableau = 5;
    public const byte wasteToFoundation = 10;
    public const byte tableToFoundation = 10;
    public const byte turnOverTableauCard = 5;
    public const byte foundationToTableau = 15;
    public const byte recycleWaste = 100;
}
