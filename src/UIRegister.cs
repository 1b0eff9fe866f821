using UnityEngine;
using EvroLio;
using Com.Lanrania.Extension.Singleton;

/// <summary>
/// Holds no members.
/// </summary>
public class UIRegister : MonoBehaviour
{
}
