/*
 * Plays a 3-2-1-GO countdown on a TextMeshPro label each time the attached popup is shown, then
 * hides the popup. Two DOTween sequences run side by side. One pops the label's scale from 0.1 to
 * 1 each second and swaps the digit when each pop ends. The other fades the label out over each
 * second.
 */
using DG.Tweening;
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIPopup))]
public class CountdownPopup : MonoBehaviour
{
    public float CountdownDuration = 3f;

    private UIPopup uIPopup;

    [SerializeField] private TextMeshProUGUI countdownText;

    void Start()
    {
        uIPopup = GetComponent<UIPopup>();
        // The listener is added in Start, so a show that happens before Start runs plays no
        // countdown.
        uIPopup.OnShowCallback.Event.AddListener(OnShow);
    }


    void OnShow()
    {
        var countdownSequence = DOTween.Sequence();
        var opacitySequence = DOTween.Sequence();
        countdownText.text = "3";
        countdownSequence.Append(countdownText.transform.DOScale(0.1f, 0f));
        countdownSequence.Append(countdownText.transform.DOScale(1f, 1f).SetEase(Ease.OutBack)
            .OnComplete(() => { countdownText.text = "2"; }));
        countdownSequence.Append(countdownText.transform.DOScale(0.1f, 0f));
        countdownSequence.Append(countdownText.transform.DOScale(1f, 1f).SetEase(Ease.OutBack)
            .OnComplete(() => { countdownText.text = "1"; }));
        countdownSequence.Append(countdownText.transform.DOScale(0.1f, 0f));
        countdownSequence.Append(countdownText.transform.DOScale(1f, 1f).SetEase(Ease.OutBack)
            .OnComplete(() => { countdownText.text = "GO!"; }));
        // This OnComplete belongs to the whole sequence, so Hide runs after 0+1+0+1+0+1+0.3 = 3.3
        // s.
        countdownSequence.Append(countdownText.transform.DOScale(0.1f, 0.3f)).OnComplete(() =>
        {
            uIPopup.Hide();
        });
        opacitySequence.Append(countdownText.DOFade(1f, 0f));
        opacitySequence.Append(countdownText.DOFade(0f, 1f)).SetEase(Ease.OutBack);
        opacitySequence.Append(countdownText.DOFade(1f, 0f));
        opacitySequence.Append(countdownText.DOFade(0f, 1f)).SetEase(Ease.OutBack);
        opacitySequence.Append(countdownText.DOFade(1f, 0f));
        opacitySequence.Append(countdownText.DOFade(0f, 1f)).SetEase(Ease.OutBack);
        // Restores full opacity at 3 s so "GO!" is visible while it shrinks.
        opacitySequence.Append(countdownText.DOFade(1f, 0f));
        
        countdownSequence.Play();
        opacitySequence.Play();
    }
}
