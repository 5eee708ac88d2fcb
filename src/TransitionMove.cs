using UnityEngine;

// Slides the background between its left- and right-aligned positions.
public class TransitionMove : Transition
{
    protected override void Apply(Vector3 value)
    {
        transform.localPosition = value;
    }
}
