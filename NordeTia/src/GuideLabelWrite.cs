using UnityEngine;

/// <summary>
/// 打字效果: types out the text of the UILabel on its object, one character each charTime
/// seconds (an NGUI colour code such as [99ffff] or [-] comes whole), and sets isEnd once all
/// of it shows.
/// </summary>
public class GuideLabelWrite : MonoBehaviour
{
    const float charTime = 0.05f;
    public bool isEnd = false;

    UILabel label;
    string fullText;
    int shown;
    float time;

    void Start()
    {
        label = GetComponent<UILabel>();
        fullText = label.text ?? string.Empty;
        label.text = string.Empty;
        // Callers add this to a label they made transparent; it shows as it types.
        label.alpha = 1;
    }

    void Update()
    {
        if (isEnd || label == null)
        {
            return;
        }
        time += Time.deltaTime;
        while (time >= charTime && shown < fullText.Length)
        {
            time -= charTime;
            int close = fullText[shown] == '[' ? fullText.IndexOf(']', shown) : -1;
            shown = close > 0 ? close + 1 : shown + 1;
        }
        label.text = fullText.Substring(0, shown);
        if (shown >= fullText.Length)
        {
            isEnd = true;
        }
    }
}
