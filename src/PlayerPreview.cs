/*
 * Loops an Animator preview: each enable sets the "state" parameter to 0, then a coroutine
 * switches it to 1 five seconds later.
 */
using UnityEngine;
using System.Collections;

public class PlayerPreview : MonoBehaviour {
    public Animator animator;

    void Start() {

    }

    void OnEnable() {
        EventActionOver();
    }

    IEnumerator PlayerAnimation() {
        yield return new WaitForSeconds(5);
        animator.SetInteger("state", 1);
    }

    public void EventActionOver() {
        animator.SetInteger("state", 0);
        StartCoroutine(PlayerAnimation());
    }

    void Update() {

    }
}
