using UnityEngine;

/// <summary>
/// Scales its transform from startScale to endScale over duration seconds, a step each frame;
/// playReverse scales it back. With playOnEnable it plays forward from the start each time its
/// object is enabled.
/// </summary>
public class TransitionScale : MonoBehaviour
{
    public Vector3 startScale, endScale = Vector3.one;
    public float duration = 0.5f;
    public bool playOnEnable;

    float progress, direction;

    void Awake()
    {
        transform.localScale = startScale;
    }

    void OnEnable()
    {
        if (playOnEnable)
        {
            progress = 0f;
            playForward();
        }
    }

    void Update()
    {
        if (direction != 0f)
        {
            progress = Mathf.Clamp01(progress + direction * Time.deltaTime / duration);
            transform.localScale = Vector3.Lerp(startScale, endScale, progress);
            if (progress == Mathf.Clamp01(direction))
            {
                direction = 0f;
            }
        }
    }

    public void playForward()
    {
        direction = 1f;
    }

    public void playReverse()
    {
        direction = -1f;
    }
}
