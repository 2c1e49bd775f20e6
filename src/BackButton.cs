/*
 * Makes the Cancel input click the attached button. Reset fills the button from the same object.
 * While one exists, GameManager will not toggle pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButton : MonoBehaviour
{
    [SerializeField]
    private Button button = null;

    private void Reset()
    {
        button = GetComponent<Button>();
    }

    private void Update()
    {
        if (button && Input.GetButtonDown("Cancel"))
        {
            CallOnClick();
        }
    }

    public void CallOnClick()
    {
        button.onClick?.Invoke();
    }
}
