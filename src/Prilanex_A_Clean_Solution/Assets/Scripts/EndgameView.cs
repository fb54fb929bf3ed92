/*
 * Wraps a UI view that shows an end-of-game label with a next button. Clicking next hides the view
 * and then raises OnNextButtonClickedEvent for outside listeners.
 */
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class EndgameView : MonoBehaviour
{
    public UnityEvent OnNextButtonClickedEvent;
    
    [SerializeField] private UIView uIView;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private UIButton nextButton;

    void Awake()
    {
        nextButton.onClickEvent.AddListener(OnNextButtonClicked);
    }
    
    public void Show()
    {
        uIView.Show();
    }

    public void Hide()
    {
        uIView.Hide();
    }

    public void Set(string label)
    {
        text.text = label;
    }

    void OnNextButtonClicked()
    {
        // Hiding starts before listeners run, so a listener that shows another view does so after
        // this one begins hiding.
        uIView.Hide();
        OnNextButtonClickedEvent.Invoke();
    }
}
