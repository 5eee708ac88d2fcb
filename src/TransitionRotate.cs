using UnityEngine;

// Turns the phone item into view.
public class TransitionRotate : Transition
{
    protected override void Apply(Vector3 value)
    {
        transform.localEulerAngles = value;
    }
}
