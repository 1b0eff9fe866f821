/*
 * Shows toast prompts, a delayed loading indicator with a 5-second timeout, and an OK dialog that
 * reports the click through a stored callback. Toasts hide themselves through Invoke, and the
 * loading indicator is driven by a coroutine plus Update.
 */
using UnityEngine;
using System.Collections;

public class UIMessageBox : Singleton<UIMessageBox>
{
    public GameObject loading;
	public GameObject prompt;
    public GameObject promptWithOK;

    float elapsedTime;
    bool isShowLoading = false;

    TweenScale ts;
    TweenPosition tp;

    public delegate void OnClickCallback(ID_BUTTON buttonID);
    public OnClickCallback buttonClicked;

	/// <summary>
	/// Both tweens are read from the prompt object itself, and ShowMessageContent depends on them
	/// being present.
	/// </summary>
	void Start () 
    {
        ts = prompt.transform.GetComponent<TweenScale>();
        tp = prompt.transform.GetComponent<TweenPosition>();	
	}
	
	public void ShowMessageContent (string text, MB_TYPE type = MB_TYPE.MB_SCALE_TEXT) 
    {
        UILabel label = prompt.transform.Find("Label").GetComponent<UILabel>();
        label.text = text;
        // An earlier message's pending hide would cut this one short.
        CancelInvoke("HideMessageContent");

        // Scale mode grows the prompt from 0 to 1 over 0.3 s and hides it at 1.5 s. The other mode
        // moves it up 100 units over 0.5 s and hides it at 1 s.
        if (type == MB_TYPE.MB_SCALE_TEXT)
        {
            ts.gameObject.SetActive(true);
            tp.gameObject.SetActive(false);

            ts.from = Vector3.zero;
            ts.to = Vector3.one;
            ts.duration = 0.3f;
            ts.ResetToBeginning();
            ts.Play();

            Invoke("HideMessageContent", 1.5f);
        }
        else
        {
            ts.gameObject.SetActive(false);
            tp.gameObject.SetActive(true);

            tp.from = new Vector3(0f, 0f, 0f);
            tp.to = new Vector3(0f, 100f, 0f);
            tp.duration = 0.5f;
            tp.ResetToBeginning();
            tp.Play();

            Invoke("HideMessageContent", 1f);
        }

        // Turning the prompt off and then on fires its disable and enable callbacks again, even
        // when it is already showing.
        prompt.SetActive(false);
        prompt.SetActive(true);
	}

    public void HideMessageContent()
    {
        prompt.SetActive(false);
    }
	
    public void ShowLoadingMessage()
    {
        StartCoroutine(ShowLoading());
    }

    /// <summary>
    /// Because of the 1-second wait, a StopLoadingMessage call within that second stops the
    /// coroutine before anything appears.
    /// </summary>
    IEnumerator ShowLoading()
    {
        yield return new WaitForSeconds(1f);
        loading.SetActive(true);
        isShowLoading = true;
        elapsedTime = 0f;
    }

    public void StopLoadingMessage()
    {
        // This stops every coroutine on this component, not only ShowLoading.
        StopAllCoroutines();
        loading.SetActive(false);
        isShowLoading = false;
    }

    void Update()
    {
        if (isShowLoading)
        {
            elapsedTime += Time.deltaTime;
            // After 5 seconds of visible loading, the indicator is replaced by the localized
            // timeout toast.
            if (elapsedTime >= 5f)
            {
                elapsedTime -= 5f;
                StopLoadingMessage();
                ShowMessageContent(Localization.Get("IDS_DES_CONNECTION_TIMEOUT"));
            }
        }
    }

    /// <summary>
    /// Only one callback is held, so each call replaces the previous one, and the dialog is toggled
    /// off and on around the label change.
    /// </summary>
    public void ShowMessageContentWithOK(string text, OnClickCallback callback)
    {
        buttonClicked = callback;
        promptWithOK.SetActive(false);
        UILabel label = promptWithOK.transform.Find("Label").GetComponent<UILabel>();
        label.text = text;
        promptWithOK.SetActive(true);
    }

    public void ShowErrorMessage(int errorCode, OnClickCallback callback)
    {
        string ids = Utils.GetErrorIDS(errorCode);
        ShowMessageContentWithOK(Localization.Get(ids), callback);
    }

    /// <summary>
    /// The callback stays stored after it is invoked and is called again on the next click unless
    /// it is replaced.
    /// </summary>
    public void ClickOK()
    {
        promptWithOK.SetActive(false);
        if (buttonClicked != null)
        {
            buttonClicked(ID_BUTTON.ID_OK);
        }
    }
}
