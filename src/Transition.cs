using UnityEngine;

/// <summary>
/// Animates one vector of the transform over duration seconds: playForward from "from" to "to",
/// playReverse back. It runs in Update, so a transition started on a hidden object plays once the
/// object is shown.
/// </summary>
public abstract class Transition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 0.25f;

    private Vector3 start;
    private Vector3 end;
    private float startTime;
    private bool playing;

    public void playForward()
    {
        Play(from, to);
    }

    public void playReverse()
    {
        Play(to, from);
    }

    private void Play(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
        startTime = Time.timeSinceLevelLoad;
        playing = true;
    }

    private void Update()
    {
        if (playing)
        {
            float t = (Time.timeSinceLevelLoad - startTime) / duration;
            Apply(Vector3.Lerp(start, end, t));
            playing = t < 1f;
        }
    }

    protected abstract void Apply(Vector3 value);
}
