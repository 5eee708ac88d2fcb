using UnityEngine;

// Opens a popup by scaling it up; each time the popup is shown it plays forward, so a popup closed
// with playReverse opens full-size again.
public class TransitionScale : Transition
{
    private void OnEnable()
    {
        playForward();
    }

    protected override void Apply(Vector3 value)
    {
        transform.localScale = value;
    }
}
