using UnityEngine;

/// <summary>
/// Moves its RectTransform from startPoint to endPoint over duration seconds, a step each frame;
/// playReverse moves it back.
/// </summary>
public class TransitionMove : MonoBehaviour
{
    public Vector3 startPoint, endPoint;
    public float duration = 0.5f;

    float progress, direction;

    void Awake()
    {
        GetComponent<RectTransform>().localPosition = startPoint;
    }

    void Update()
    {
        if (direction != 0f)
        {
            progress = Mathf.Clamp01(progress + direction * Time.deltaTime / duration);
            GetComponent<RectTransform>().localPosition = Vector3.Lerp(startPoint, endPoint, progress);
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
