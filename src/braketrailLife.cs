using UnityEngine;

/// <summary>
/// Vanishing of braketrail effect
/// </summary>
public class braketrailLife : MonoBehaviour
{
    float startScale;
    float scale;
    public float shrinkSpeed = 0.001f;
    public float minScale = 0.05f;

    /// <summary>
    /// The average of the three axes becomes a single uniform starting scale, so a mark that did
    /// not start uniform becomes uniform on its first frame.
    /// </summary>
    public void Start()
    {
        startScale = (transform.localScale.x + transform.localScale.y + transform.localScale.z) / 3;
        scale = startScale;
    }

    public void Update()
    {
        transform.localScale = new Vector3(scale, transform.localScale.y, transform.localScale.z);
        transform.localScale = new Vector3(transform.localScale.x, scale, transform.localScale.z);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, scale);
    }

    /// <summary>
    /// Shrinks once per physics step, not per rendered frame. At a 50 Hz physics rate, 0.001 is
    /// 0.05 scale per second. The scale stops at minScale.
    /// </summary>
    public void FixedUpdate() => scale = System.Math.Max(scale - shrinkSpeed, minScale);
}
