using UnityEngine;

/// <summary>
/// Tempo de jogo em segundos, parado na pausa e na vitória
/// </summary>
public class Timer : MonoBehaviour
{
    public float time;

    private void Update()
    {
        time += Time.deltaTime;
    }
}
