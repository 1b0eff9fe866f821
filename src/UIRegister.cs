/*
 * An empty component class with no members, so it adds no behavior when attached.
 */
using UnityEngine;
using EvroLio;

public class UIRegister : MonoBehaviour
{
}
