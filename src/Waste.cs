using UnityEngine;

/// <summary>
/// Monte das cartas tiradas do deck
/// </summary>
public class Waste : MonoBehaviour
{
}
