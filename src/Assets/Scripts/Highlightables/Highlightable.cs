/*
 * Base for highlight effects; Start calls Unhighlight so each begins in the unhighlighted state.
 */
using UnityEngine;

public abstract class Highlightable : MonoBehaviour
{
    [field: SerializeField] public string Id { get; protected set; }

    protected virtual void Start()
    {
        Unhighlight();
    }

    public abstract void Highlight();
    public abstract void Unhighlight();
}
