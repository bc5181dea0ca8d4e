// Stand-in for the minimap asset's marker, which can't be had here: there is no minimap to draw it on.
using UnityEngine;

public class MapMarker : MonoBehaviour
{
    public bool isActive = true;
}
