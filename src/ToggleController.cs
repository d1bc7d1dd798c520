/*
 * Drives a two-state slider toggle that shows the selected label at full alpha and dims the other
 * to half; it starts on the left.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleController : MonoBehaviour
{
    [SerializeField]
    private Text leftText;

    [SerializeField]
    private Text rightText;

    [SerializeField]
    private Slider slider;

    private void Awake()
    {
        LeftClicked();
    }

    public void ValueChanged()
    {
        int val = (int)slider.value;
        Color tmp = leftText.color;

        // A value of 0 gives left 1 and right 0.5, and a value of 1 gives left 0.5 and right 1.
        tmp.a = 1f - val * 0.5f;
        leftText.color = tmp;

        tmp = rightText.color;
        tmp.a = 0.5f * val + 0.5f;
        rightText.color = tmp;
    }

    public void LeftClicked()
    {
        // Sets the slider and both alphas itself, giving the same look as ValueChanged with 0.
        slider.value = 0;

        Color tmp = leftText.color;
        tmp.a = 1f;
        leftText.color = tmp;

        tmp = rightText.color;
        tmp.a = 0.5f;
        rightText.color = tmp;
    }

    public void RightClicked()
    {
        slider.value = 1;
        int val = (int)slider.value;
        Color tmp = leftText.color;

        tmp.a = 1f - val * 0.5f;
        leftText.color = tmp;

        tmp = rightText.color;
        tmp.a = 0.5f * val + 0.5f;
        rightText.color = tmp;
    }
}
