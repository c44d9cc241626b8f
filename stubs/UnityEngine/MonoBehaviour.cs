// Stand-in for the Unity engine's MonoBehaviour: the host calls Start and Update on it.
namespace UnityEngine
{
	public class MonoBehaviour
	{
	}
}
