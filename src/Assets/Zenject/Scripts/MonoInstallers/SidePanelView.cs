/*
 * Holds a UI view plus a current and next special item; SetItems overwrites both serialized item
 * fields, and nothing else here reads them.
 */
using Doozy.Runtime.UIManager.Containers;
using UnityEngine;
using UnityEngine.UI;

public class SidePanelView : MonoBehaviour
{
   [SerializeField] private UIView uIView;
   [SerializeField] private SpecialItem currentItem;
   [SerializeField] private SpecialItem nextItem;

   void Awake()
   {
   }

   public void SetItems(SpecialItem currentItem, SpecialItem nextItem)
   {
      this.currentItem = currentItem;
      this.nextItem = nextItem;
   }

   
}
