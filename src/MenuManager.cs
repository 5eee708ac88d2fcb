using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    static MenuManager instance;

    // One prefab for each GameManager.GameState, in the enum's order.
    public BaseMenu[] menuPrefabs;

    private Stack<BaseMenu> openMenus = new Stack<BaseMenu>();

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

    /// <summary>
    /// Opens a fresh copy of the state's menu, so its Start runs again, and destroys the menus open
    /// before it; the name popup instead opens over the chapter selection and leaves it running.
    /// </summary>
    public void PushMenu(GameManager.GameState state)
    {
        if (state != GameManager.GameState.SetNameScreen)
        {
            while (openMenus.Count > 0)
            {
                Destroy(openMenus.Pop().gameObject);
            }
        }

        openMenus.Push(Instantiate<BaseMenu>(menuPrefabs[(int)state]));
    }

    /// <summary>
    /// Destroys the top menu; the one under it goes on without restarting.
    /// </summary>
    public void PopMenu()
    {
        Destroy(openMenus.Pop().gameObject);
    }
}
