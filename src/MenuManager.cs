using UnityEngine;

/// <summary>
/// Opens one menu at a time, from one prefab a state, and opens the main menu when the game
/// starts.
/// </summary>
public class MenuManager : MonoBehaviour
{
    private static MenuManager instance;

    public BaseMenu[] menus;

    BaseMenu currentMenu;

    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MenuManager>();
            }
            return instance;
        }
    }

    void Start()
    {
        PushMenu(GameManager.GameState.MainMenu);
    }

    /// <summary>
    /// The open menu is destroyed, so that its OnDisable runs and the Instance properties find
    /// the new one, and the state's menu is made anew, so that its Start runs on every push.
    /// </summary>
    public void PushMenu(GameManager.GameState state)
    {
        if (currentMenu != null)
        {
            GameManager.Instance.previousState = currentMenu.state;
            Destroy(currentMenu.gameObject);
        }
        foreach (BaseMenu menu in menus)
        {
            if (menu.state == state)
            {
                currentMenu = Instantiate(menu, transform);
                currentMenu.gameObject.SetActive(true);
            }
        }
    }
}
