using UnityEngine;

/// <summary>
/// Scrolls the camera up while enabled; the player is parented to it during play and rides along.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    float speed;

    void Update()
    {
        transform.Translate(Vector3.up * speed * Time.deltaTime);
    }

    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
    }

    public void SetLose()
    {
        speed = 0f;
    }

    public void SetWin()
    {
        speed = 0f;
    }
}
