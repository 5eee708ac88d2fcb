using UnityEngine;


public class LoadingPanel : BaseMenu
{
	// Use this for initialization
	void Start ()
    {
        // After 4.2 seconds the synopsis panel is pushed.
        Invoke("PushSynopsis", 4.2f);

        GameManager.Instance.googleAnalytic.LogScreen("Loading Panel");
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    void PushSynopsis()
    {
        MenuManager.Instance.PushMenu(GameManager.GameState.SynopsisPanel);
    }
}
