using UnityEngine;

/// <summary>
/// Spins its object about the vertical axis every frame while enabled.
/// </summary>
public class Rotator : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 90.0f * Time.deltaTime, 0);
    }
}
