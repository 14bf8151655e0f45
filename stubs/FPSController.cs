// Stand-in for the UnityModifiedFPSController asset: src/ only turns its FPSController on and off.
namespace UnityModifiedFPSController
{
    public class FPSController : UnityEngine.MonoBehaviour { }
}
