/*
 * Panel that stores the name typed by the player and then closes itself with an animation. It logs
 * its screen view on Start, and SetNameInFiles does its work only when the field has text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetNamePanel : BaseMenu
{
    public InputField name_Field;

    // Use this for initialization
    void Start()
    {
        GameManager.Instance.googleAnalytic.LogScreen("Set Name Panel");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetNameInFiles()
    {
        // Only a completely empty field is rejected; a field holding only spaces still passes.
        if(name_Field.text != string.Empty)
        {
            GameManager.Instance.SetPlayerName(name_Field.text);

            TransitionScale[] transitions = transform.GetChild(0).GetComponents<TransitionScale>();

            transitions[0].playReverse();

            // The delay gives the reverse scale transition time to run before the menu is popped.
            Invoke("PopMenu", 0.35f);
        }
    }

    private void PopMenu()
    {
        MenuManager.Instance.PopMenu();
    }
}
