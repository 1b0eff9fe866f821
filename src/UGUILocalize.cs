/*
 * Localizes a uGUI Text in edit and play mode: it looks up Localization.Get with a key taken from
 * the field or, when the field is blank, from the label's current text, and writes the result
 * through the value setter.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UGUILocalize : MonoBehaviour
{
    public string key;
    public string _value;

    /// <summary>
    /// Lets OnEnable skip the first enable, which Unity runs before Start, so that first pass
    /// localizes only once.
    /// </summary>
    bool mStarted = false;


    public string value
    {
        get
        {
            return _value;
        }
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                MaskableGraphic graphic = this.GetComponent<MaskableGraphic>();
                Text label = graphic as Text;
                if (label != null)
                {
                    label.text = value;
                }
            }
        }
    }


    void OnEnable()
    {
        if (mStarted) OnLocalize();
    }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            Text label = GetComponent<Text>();

            if (label != null)
            {
                key = label.text;
            }
        }

        if (!string.IsNullOrEmpty(key))
        {
            value = Localization.Get(key);
            _value = Localization.Get(key);
        }
    }
}
