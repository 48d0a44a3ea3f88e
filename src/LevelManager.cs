using UnityEngine;

/// <summary>
/// Sits on the GameplayManager's object and holds the level's animators and its secret part.
/// </summary>
public class LevelManager : MonoBehaviour
{
    [Header("References")]
    public Animator[] animators;
    public GameObject secretObject;
    public GameObject levelObject;

    public void PauseAnimations()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].speed = 0f;
        }
    }

    public void ContinueAnimations()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].speed = 1f;
        }
    }

    public void SetSecret()
    {
        secretObject.SetActive(true);
        levelObject.SetActive(false);
    }
}
