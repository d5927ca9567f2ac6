// Stand-in for the Standard Assets first-person controller: a plain MonoBehaviour that PlayerRay enables
// and disables. It moves nothing itself; the host moves the player only while it is enabled.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour { }
}
