/*
 * Shows a start screen with a label, an optional image and a start button through a UI view.
 * Clicking start hides the view, then raises StartButtonClickedEvent for outside listeners.
 */
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(UIView))]
public class StartgameView : MonoBehaviour
{
    public UnityEvent StartButtonClickedEvent;
    
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Image image;
    [SerializeField] private UIButton startButton;
    [SerializeField] private UIView uiView;

    void Awake()
    {
        // Falls back to the required UIView on the same object when none is assigned in the
        // inspector.
        if (!uiView)
        {
            uiView = GetComponent<UIView>();
        }
        startButton.onClickEvent.AddListener(OnStartButtonClicked);
    }
    
    public void InstantShow()
    {
        uiView.InstantShow();
    }

    public void Show()
    {
        uiView.Show();
    }
    
    public void Hide()
    {
        uiView.Hide();
    }

    public void Set(string label, Sprite sprite = null)
    {
        text.text = label;
        // The image is optional. When it is present, a null sprite clears it.
        if (image)
        {
            image.sprite = sprite;
        }
    }

    void OnStartButtonClicked()
    {
        uiView.Hide();
        StartButtonClickedEvent.Invoke();
    }
}
