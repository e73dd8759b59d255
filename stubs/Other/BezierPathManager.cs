// Stand-in for Simple Waypoint System (SWS): the path component that MapNode holds for its links and
// shows or hides; it keeps no waypoints, as nothing reads them.
using UnityEngine;

namespace SWS
{
    public class BezierPathManager : MonoBehaviour
    {
    }
}
