/*
 * Keeps trash added to the bin and draws later items on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGarbageBin : MonoBehaviour
{
    Stack<TrashItem> trashInside = new Stack<TrashItem>();
    int sorting = -200;

    public void AddTrash(TrashItem trashItem)
    { 
        trashInside.Push(trashItem);
        trashItem.SetSortingOrder(sorting);
        // Steps by two because each outline sits one below its icon: -200, then -198.
        sorting += 2;
    }
}
