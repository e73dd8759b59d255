using UnityEngine;

// A list's scroll bar: the thumb slides down Length over the list's steps; no thumb when nothing scrolls.
public class Scrollbar : MonoBehaviour
{
    public Transform Thumb;
    public float Length;

    private int m_numberOfStep;
    private int m_currentStep;

    public void SetNumberOfStep(int numberOfStep)
    {
        m_numberOfStep = numberOfStep;
        Thumb.gameObject.SetActive(numberOfStep > 0);
        UpdateThumb();
    }

    public void SetCurrentStep(int currentStep)
    {
        m_currentStep = currentStep;
        UpdateThumb();
    }

    private void UpdateThumb()
    {
        float ratio = m_numberOfStep > 0 ? Mathf.Clamp01((float)m_currentStep / m_numberOfStep) : 0f;
        Thumb.localPosition = new Vector3(Thumb.localPosition.x, -Length * ratio, Thumb.localPosition.z);
    }
}
