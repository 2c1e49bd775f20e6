using UnityEngine;

/// <summary>
/// Pausar o jogo e controlar no BackButton
/// </summary>
public class Pause : MonoBehaviour
{
    /// <summary>
    /// Freezes scaled time while the panel is active. Disabling it restores normal speed.
    /// </summary>
    private void OnEnable()
    {
        Time.timeScale = 0f;
    }

    private void OnDisable()
    {
        Time.timeScale = 1f;
    }
}
