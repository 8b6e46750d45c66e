using UnityEngine;

/// <summary>
/// A screen that MenuManager opens: it holds the GameState that the screen stands for.
/// </summary>
public class BaseMenu : MonoBehaviour
{
    public GameManager.GameState state;
}
