/*
 * Splash screen that swaps in a Chinese logo from Resources when the system language is any
 * Chinese variant, then loads the PreBoot scene after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISplash : MonoBehaviour
{
	public UITexture logo;

	// Use this for initialization
	void Start () {
        if((Application.systemLanguage == SystemLanguage.Chinese)
            || (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            || (Application.systemLanguage == SystemLanguage.ChineseTraditional))
        {
            // For every other language the logo keeps whatever texture it already had.
            Texture texture = Resources.Load<Texture>("Logo/Splash_cn");
            logo.mainTexture = texture;
        }

        StartCoroutine(SplashOver());
    }

    IEnumerator SplashOver()
    {
        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("PreBoot");
    }

    // Update is called once per frame
    void Update () {
		
	}
}
