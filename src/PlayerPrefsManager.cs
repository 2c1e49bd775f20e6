using UnityEngine;

/// <summary>
/// Configurações e recordes salvos no PlayerPrefs
/// </summary>
public static class PlayerPrefsManager
{
    /// <summary>
    /// 0 tira uma carta, 2 tira três
    /// </summary>
    public static int Draw3
    {
        get { return PlayerPrefs.GetInt("Draw3"); }
    }
    public static bool SoundOff
    {
        get { return PlayerPrefs.GetInt("SoundOff") == 1; }
    }
    public static int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore"); }
        set { PlayerPrefs.SetInt("BestScore", value); }
    }
    public static int Wins
    {
        get { return PlayerPrefs.GetInt("Wins"); }
        set { PlayerPrefs.SetInt("Wins", value); }
    }
    public static int WinsDraw1
    {
        get { return PlayerPrefs.GetInt("WinsDraw1"); }
        set { PlayerPrefs.SetInt("WinsDraw1", value); }
    }
    public static int WinsDraw3
    {
        get { return PlayerPrefs.GetInt("WinsDraw3"); }
        set { PlayerPrefs.SetInt("WinsDraw3", value); }
    }
}
