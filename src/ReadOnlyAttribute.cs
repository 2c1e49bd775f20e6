using UnityEngine;

/// <summary>
/// Atributo para mostrar o campo somente leitura no Inspector
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute(bool runtimeOnly)
    {
    }
}
