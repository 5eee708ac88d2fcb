using UnityEngine;

/// <summary>
/// The base class of the panels that MenuManager opens, one for each GameManager.GameState.
/// </summary>
public class BaseMenu : MonoBehaviour
{
}
