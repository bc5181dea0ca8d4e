// Stand-in for the waypoint-path asset's mover, which can't be had here: each frame it carries its
// object round its waypoints at its speed, until paused.
using UnityEngine;

public class hoMove : MonoBehaviour
{
    public Vector3[] waypoints;
    public float speed = 2;
    public bool paused { get; private set; }
    int next;

    void Update()
    {
        if (!paused)
        {
            transform.position = Vector3.MoveTowards(transform.position, waypoints[next], speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, waypoints[next]) == 0)
            {
                next = (next + 1) % waypoints.Length;
            }
        }
    }

    public void Pause() => paused = true;
    public void Resume() => paused = false;
}
