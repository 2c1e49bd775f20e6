using UnityEngine;

/// <summary>
/// Classe para ter acesso tando aos valores da Carta como do BoxCollider
/// </summary>
public class CardValue : MonoBehaviour
{
    public int value;

    [HideInInspector]
    public BoxCollider2D collider;
    
    /// <summary>
    /// Cached once here. Card enables and disables it while dragging.
    /// </summary>
    private void Awake()
    {
        collider = GetComponent<BoxCollider2D>();
    }
}
