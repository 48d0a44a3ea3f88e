using UnityEngine;

/// <summary>
/// On/off button look: exactly one of the two objects is active.
/// </summary>
public class ToggleElement : MonoBehaviour
{
    [Header("References")]
    public GameObject onObject;
    public GameObject offObject;

    public void SetState(bool state)
    {
        onObject.SetActive(state);
        offObject.SetActive(!state);
    }
}
