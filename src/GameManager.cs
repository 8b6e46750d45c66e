using UnityEngine;

/// <summary>
/// Holds the game's flags and the state that the last menu push left.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    public enum GameState
    {
        MainMenu, StoryLineScreen, MapScreen, Store, DressUp, CoffeeScene
    };

    /// <summary>
    /// The flags are the strings "True" and "False", as the menus compare them.
    /// </summary>
    public class GameStats
    {
        public string AdsRemoved = "False";
        public string IsSoundOn = "True";
        public string IsSfxOn = "True";
        public string IsLevel3locked = "True";
    }

    public GameStats gameStats = new GameStats();

    public GameState previousState;

    public ParticleSystem taskCompleteParticle;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }
}
