/*
 * A tutorial level that enables only the drop targets able to take the item being dragged. All
 * targets start disabled. On a drag Start, each target whose AcceptsItems contains the item type
 * is enabled and remembered, and on End exactly those targets are disabled again.
 */
using System.Collections.Generic;

using MonsterLove.StateMachine;

using UnityEngine;
using UnityEngine.UI;

using Zenject;
using static ItemDragSignal;

public class TutorialLevel : BaseLevel
{
    [SerializeField] private List<DragTarget> dragTargets;
    [SerializeField] private LayerMask raycastLayerMask;

    [Inject] private SignalBus signalBus;

    List<DragTarget> activeDragTargets = new List<DragTarget>();
    protected override void Awake()
    {
        base.Awake();

        // Replaces the serialized list with the targets found among the active children.
        dragTargets = new List<DragTarget>(GetComponentsInChildren<DragTarget>(false));

        foreach (var dragTarget in dragTargets)
        {
            // Passing false for animate makes the targets start hidden without a fade.
            dragTarget.SetInteractionEnabled(false, false);
        }
    }

    public void OnEnable()
    {
        signalBus.Subscribe<ItemDragSignal>(OnItemDrag);
    }

    protected override System.Collections.IEnumerator Endgame_Enter()
    {
        // Waits one frame and ends without running any endgame steps.
        yield return null;
    }

    private void OnItemDrag(ItemDragSignal signal)
    {
        switch (signal.State)
        {
            case DragState.Start:
                foreach (var dragTarget in dragTargets)
                {
                    if (dragTarget.AcceptsItems.Contains(signal.Item.ItemType))
                    {
                        dragTarget.SetInteractionEnabled(true, true);
                        activeDragTargets.Add(dragTarget);
                    }
                }
            break;

            case DragState.End:
                // Only the targets enabled at Start are turned off, and the list is cleared for
                // the next drag.
                foreach (var dragTarget in activeDragTargets)
                {
                    dragTarget.SetInteractionEnabled(false, true);
                }
                activeDragTargets.Clear();
            break;

            case DragState.Drag:
            break;
        }
    }
}
