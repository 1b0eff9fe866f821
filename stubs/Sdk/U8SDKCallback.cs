// Stand-in for U8SDK's U8SDKCallback (channel SDK): the object that receives the SDK's native callbacks; none arrive here.
using UnityEngine;

public class U8SDKCallback : MonoBehaviour {
}
