using UnityEngine;

/// <summary>
/// Left disabled in the scene; once enabled it scales its transform along the curve over duration
/// and then holds endScale.
/// </summary>
public class ScaleObject : MonoBehaviour
{
    [Header("Settings")]
    public AnimationCurve curve;
    public float duration;
    public Vector3 startScale;
    public Vector3 endScale;

    float counter;

    void Update()
    {
        if (counter < duration)
        {
            transform.localScale = Vector3.Lerp(startScale, endScale, curve.Evaluate(counter / duration));
            counter += Time.deltaTime;
        }
        else
        {
            transform.localScale = endScale;
        }
    }
}
