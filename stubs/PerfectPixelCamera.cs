// Stand-in for the GGEZ pixel-perfect camera renderer: nothing is rendered; FollowCamera only
// enables it.
using UnityEngine;

namespace GGEZ
{
    public class PerfectPixelCamera : MonoBehaviour
    {
    }
}
