/*
 * Draws a stat bar whose two fill images show a current value and the value after a pending
 * change, with text for the value, its units and the signed change. The value, maxValue, minValue
 * and addValue setters each redraw at once. Set either jumps to the new numbers through ForceSet,
 * or stops any earlier animation and starts a coroutine that moves the stored numbers toward them
 * over about 20 frames. A running animation and the setters write the same m_ fields that
 * UpdateFills and UpdateValueAndAddValueText read.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CarStateProgressBar : MonoBehaviour
{
    [Header("Filling")]
    public Image backgrounImage;
    public Image fillImage;
    public Image fillAddImage;

    public TextMeshProUGUI valueText;

    [Header("Info")]
    public Image iconImage;
    public TextMeshProUGUI nameText;

    [Header("Other")]
    public string unitsTag;

    [Header("Additional")]
    public TextMeshProUGUI addText;
    public GameObject addSign;

    public string formatType = "#.##";

    /// <summary>
    /// Used both as the per-frame step of the animation's 0..1 progress, giving about 20 frames,
    /// and as the smallest visible gap between the two fills for a positive change.
    /// </summary>
    private const float ANIMATION_CLAMPED_STEP = 0.05f;

    private float m_maxValue;
    private float m_minValue;
    private float m_value;
    private float m_addValue;

    public float value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            UpdateAllValues();
        }
    }

    public float maxValue
    {
        get { return m_maxValue; }
        set
        {
            m_maxValue = value;
            UpdateFills();
        }
    }

    public float minValue
    {
        get { return m_minValue; }
        set
        {
            m_minValue = value;
            UpdateFills();
        }
    }

    public float addValue
    {
        get { return m_addValue; }
        set
        {
            m_addValue = value;
            UpdateAllValues();
        }
    }

    private void Awake()
    {
        // Starts from all zeros so both fills and the text are drawn before any caller sets real
        // numbers.
        ForceSet(0, 0, 0, 0);
    }

    private void OnDisable()
    {
        // Stops a running animation; the stored numbers keep whatever intermediate values it last
        // wrote.
        StopAllCoroutines();
    }

    private void UpdateAllValues()
    {
        UpdateFills();
        UpdateValueAndAddValueText();
    }

    private static void SetFill(Image image, float k1)
    {
        if (image == null) return;
        image.fillAmount = k1;
    }

    private void UpdateFills()
    {
        // k1 is the current level and k2 the level after the change, both remapped into the 0..1
        // fill range.
        float k1 = value.Remap(minValue, maxValue, 0f, 1f);
        float k2 = (addValue + value).Remap(minValue, maxValue, 0f, 1f);
        float diff = k2 - k1;
        // A positive change that would show as a sliver is stretched sevenfold, but never below
        // the step: k1 0.5 and k2 0.52 give diff 0.02, which becomes 0.14, so the added fill
        // reaches 0.64.
        if (addValue > 0 && diff < ANIMATION_CLAMPED_STEP)
        {
            diff = Mathf.Clamp(diff*7, ANIMATION_CLAMPED_STEP, 1000);
        }
        k2 = k1 + diff;
        // A negative change puts k2 below k1; swapping makes fillImage show the lower,
        // after-change level and fillAddImage the current one.
        if (k2 < k1)
        {
            //swap
            float temp = k2;
            k2 = k1;
            k1 = temp;
        }

        // If the upper fill overflows, both are scaled so it just fills the bar: k1 0.9 with k2
        // 1.2 becomes k1 0.75 and k2 1.
        if (k2 > 1)
        {
            k1 /= k2;
            k2 = 1;
        }

        SetFill(fillImage, k1);
        SetFill(fillAddImage, k2);
    }

    private void UpdateValueAndAddValueText()
    {
        UIUtils.SetText(valueText, string.Format("{0} {1}", value.FormatLocalizedNumberWithK(formatType), LocDB.Get(unitsTag)));
        // The value always gets text; the change text and sign are skipped when addText is not
        // assigned.
        if (addText == null) return;
        if (addValue > 0)
        {
            addText.text = addValue.FormatLocalizedNumberWithK(formatType);
            UIUtils.SetActive(addSign, true);
            addSign.transform.localScale = Vector3.one;
        }
        else if (addValue < 0)
        {
            addText.text = addValue.FormatLocalizedNumberWithK(formatType);
            UIUtils.SetActive(addSign, true);
            // The same sign object is flipped vertically for a negative change.
            addSign.transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            addText.text = string.Empty;
            UIUtils.SetActive(addSign, false);
        }
    }

    public void Set(float minValue, float maxValue, float value, float addValue, bool animate = true)
    {
        // Changes smaller than 0.01 either way count as none, so the change text and sign are
        // hidden.
        if (Mathf.Abs(addValue) < 0.01f)
        {
            addValue = 0;
        }

        if (animate)
        {
            StopAllCoroutines();
            // Redraws text from the stored numbers and the current formatType and unitsTag, even
            // when the coroutine exits at once because nothing changed.
            UpdateValueAndAddValueText();
            StartCoroutine(SetAnimatedValue(minValue, maxValue, value, addValue));
        }
        else
        {
            ForceSet(minValue, maxValue, value, addValue);
        }

        // In the animated branch the coroutine's first step has already run inside StartCoroutine,
        // so m_value has moved only part of the way toward a changed target.
        if (m_value != value)
        {
            ShowFXs();
        }
    }

    private void ForceSet(float minValue, float maxValue, float value, float addValue)
    {
        m_minValue = minValue;
        m_maxValue = maxValue;
        m_value = value;
        m_addValue = addValue;
        UpdateAllValues();
    }

    private IEnumerator SetAnimatedValue(float minValue, float maxValue, float value, float addValue)
    {
        if (Equals(minValue, maxValue, value, addValue)) yield break;
        float valueFrom = m_value;
        float minValueFrom = m_minValue;
        float maxValueFrom = m_maxValue;
        float addValueFrom = m_addValue;

        float time = 0;
        // time climbs by 0.05 per frame; Mathf.Lerp clamps t to 0..1, so the last pass lands on
        // the targets.
        while (time < 1)
        {
            time += ANIMATION_CLAMPED_STEP;

            bool needUpdateFills = false;
            bool needUpdatesTextValue = false;
            // Min and max are interpolated whenever value, min or max still differs, so a range
            // change is animated alongside the value.
            if (m_value != value || m_maxValue != maxValue || m_minValue != minValue)
            {
                m_minValue = Mathf.Lerp(minValueFrom, minValue, time);
                m_maxValue = Mathf.Lerp(maxValueFrom, maxValue, time);
                needUpdateFills = true;
            }

            if (m_value != value)
            {
                m_value = Mathf.Lerp(valueFrom, value, time);
                needUpdateFills = true;
                needUpdatesTextValue = true;
            }

            if (m_addValue != addValue)
            {
                m_addValue = Mathf.Lerp(addValueFrom, addValue, time);
                needUpdatesTextValue = true;
            }

            if (needUpdatesTextValue)
            {
                UpdateValueAndAddValueText();
                // A text change also redraws the fills, since addValue moves the second fill.
                needUpdateFills = true;
            }

            if (needUpdateFills)
            {
                UpdateFills();
            }

            yield return null;
        }
    }

    private void ShowFXs()
    {
        if (backgrounImage != null)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(backgrounImage.transform.DOScale(new Vector3(1, 1.2f, 1), 0.5f)).SetEase(Ease.InSine);
            sequence.Append(backgrounImage.transform.DOScale(Vector3.one, 0.2f)).SetEase(Ease.OutSine);
        }
    }

    public bool Equals(float minValue, float maxValue, float value, float addValue)
    {
        // Exact float comparison of the stored numbers with the given ones; SetAnimatedValue uses
        // it to skip the animation.
        return m_minValue == minValue && m_maxValue == maxValue && m_value == value && m_addValue == addValue;
    }
}
