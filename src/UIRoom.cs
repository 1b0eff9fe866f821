/*
 * A Photon MonoBehaviour with no fields or methods.
 */
using UnityEngine;

    public class UIRoom : Photon.MonoBehaviour {

    }
