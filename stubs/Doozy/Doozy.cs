// Stand-in for Doozy UI Manager: containers, views found by id and popups made from registered
// prefabs show and hide (their game object), and fire OnShowCallback once shown; buttons and
// toggles fire onClickEvent when clicked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Doozy.Runtime.UIManager.Containers
{
    [Serializable]
    public class UICallback
    {
        public UnityEvent Event = new();
    }

    public class UIContainer : MonoBehaviour
    {
        public UICallback OnShowCallback;
        public bool isVisible => gameObject.activeInHierarchy;

        // The show finishes on the next frame.
        public void Show()
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowFinished());
        }

        public void InstantShow()
        {
            gameObject.SetActive(true);
            OnShowCallback.Event.Invoke();
        }

        public void Hide() => gameObject.SetActive(false);

        IEnumerator ShowFinished()
        {
            yield return null;
            OnShowCallback.Event.Invoke();
        }
    }

    public class UIView : UIContainer
    {
        public string ViewCategory, ViewName;

        public static List<UIView> GetViews(string category, string name) =>
            FindObjectsOfType(typeof(UIView), true).Cast<UIView>().Where(v => v.ViewCategory == category && v.ViewName == name).ToList();

        // A generated id: its enum is the category, its value the name.
        public static List<UIView> GetViews(Enum id) => GetViews(id.GetType().Name, id.ToString());
    }

    public class UIPopup : UIContainer
    {
        public static readonly Dictionary<string, UIPopup> Database = new();
        public static UIPopup Get(string popupName) => Database.TryGetValue(popupName, out var prefab) ? Instantiate(prefab) : null;
    }
}

namespace Doozy.Runtime.UIManager.Components
{
    public class UISelectable : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClickEvent;
        public virtual void OnPointerClick(PointerEventData eventData) => onClickEvent.Invoke();
    }

    public class UIButton : UISelectable { }

    public class UIToggle : UISelectable
    {
        public bool isOn;

        public override void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
            base.OnPointerClick(eventData);
        }
    }
}
