/*
 * Builds a list of draggable item widgets under a parent from a stored item list, and republishes
 * each widget's drag start, move and end as an ItemDragSignal on the injected signal bus. A
 * rebuild always clears the old children first, so items are not shown twice. The panel also shows
 * a countdown timer as minutes and seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using Zenject;

public class TutorialSidePanelView : MonoBehaviour
{
  [SerializeField] private UIView uIView;
  [SerializeField] private List<SpecialItem> currentItems;
  [SerializeField] private RectTransform listParent;
  [SerializeField] private DragMeUI itemPrefab;

  [SerializeField] private bool rebuildUIOnEnable = true;
  
  [Space]
  [SerializeField] private TextMeshProUGUI timerText;
  [Inject] private SignalBus signalBus;
  
  private void OnEnable()
  {
    // When set, every enable drops the old widgets and recreates them from the serialized list.
    if (rebuildUIOnEnable)
    {
      ClearUI();
      RebuildUI();
    }
  }
  
  public void SetItems(IEnumerable<SpecialItem> currentItems)
  {
    this.currentItems.Clear();
    this.currentItems.AddRange(currentItems);
    ClearUI();
    RebuildUI();
  }
  
  void ClearUI()
  {
    foreach (Transform item in listParent.transform)
    {
      var dragComponent = item.GetComponent<DragMeUI>();
      if (dragComponent != null)
      {
        // Destroy takes effect at the end of the frame, so removing children this way does not
        // disturb the loop.
        dragComponent.OnDragCompletedEvent.RemoveAllListeners();
      }
      
      Destroy(item.gameObject);
    }
  }
  
  void RebuildUI()
  {
    foreach (var item in currentItems)
    {
      var itemUI = Instantiate(itemPrefab, listParent);
      itemUI.SetItems(item);
      itemUI.OnDragStartEvent.AddListener(OnItemDragStart);
      itemUI.OnDragEvent.AddListener(OnItemDrag);
      itemUI.OnDragCompletedEvent.AddListener(OnItemDragEnd);
    }
  }

  private void OnItemDragStart(SpecialItem item)
  {
    // A drag start carries no position, so Vector3.zero is sent.
    signalBus.Fire(new ItemDragSignal(Vector3.zero, item, ItemDragSignal.DragState.Start));
  }
  
  private void OnItemDrag(SpecialItem item, Vector3 position)
  {
    signalBus.Fire(new ItemDragSignal(position, item, ItemDragSignal.DragState.Drag));
  }
  
  private void OnItemDragEnd(SpecialItem item, Vector3 position)
  {
    signalBus.Fire(new ItemDragSignal(position, item, ItemDragSignal.DragState.End));

  }
  
  public void SetTimer(TimeSpan timeLeft)
  {
    // Only the minutes component and the seconds show: 75 s gives "01:15", and 3700 s gives
    // "01:40".
    timerText.text = timeLeft.ToString(@"mm\:ss");
  }
  
  public void SetTimer(float secondsLeft)
  {
    SetTimer(TimeSpan.FromSeconds(secondsLeft));
  }
}
