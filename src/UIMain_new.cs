/*
 * An empty component class with no members, so it adds no behavior when attached.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class UIMain_new : MonoBehaviour
{
}
