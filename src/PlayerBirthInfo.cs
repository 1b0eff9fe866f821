/*
 * Hides the assigned birthObj object when this component first starts.
 */
using UnityEngine;

public class PlayerBirthInfo : MonoBehaviour {
    public GameObject birthObj;

    void Start() {
        birthObj.SetActive(false);
    }
}
