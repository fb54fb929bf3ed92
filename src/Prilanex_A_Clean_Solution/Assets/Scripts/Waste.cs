/*
 * Makes a draggable waste sprite either fade away when the monster touches it or shrink into a
 * garbage bin when dropped over one. Both paths turn off dragging, and the monster path destroys
 * the object after its fade.
 */
using DG.Tweening;
using UnityEngine;

public class Waste : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;
    

    
    
    
    [Space]
    [SerializeField] private Draggable draggable;
   
    [SerializeField] private LayerMask garbageBinLayer;


    //--------------MONSTER------------------
    [Space]
    public float FadeTime = 0.5f;

    public float FadeStartDelay = 1f;

    private bool _isFading = false;
    
    
    
    //--------------DROPPED IN BIN------------------
    [SerializeField] private float sizeInBin = 0.2f;

    void Awake()
    {
        // Always taken from the same object, replacing any value set in the inspector.
        _spriteRenderer = GetComponent<SpriteRenderer>();
        if (!draggable)
        {
            draggable = GetComponent<Draggable>();
        }
        draggable.OnDragCompletedEvent.AddListener(OnDragCompleted);
    }
    
    public void OnMonsterEnter()
    {
        Debug.Log($"{gameObject.name} was touched by the monster!");
        // The flag makes repeat touches do nothing, so only one fade and one Destroy are
        // scheduled.
        if (!_isFading)
        {
            _isFading = true;
            draggable.IsDraggable = false;
            _spriteRenderer.DOFade(0f, FadeTime).SetDelay(FadeStartDelay).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    void OnDragCompleted(Vector3 position)
    {
        // A zero direction and zero distance test only the colliders under the drop point on the
        // bin layer.
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero, 0, garbageBinLayer);
        if (hit.collider != null)
        {
            TrashItem trashItem = GetComponent<TrashItem>();
            hit.collider.GetComponent<TutorialGarbageBin>().AddTrash(trashItem);
            // Dragging stays on until the 0.3 s shrink ends.
            transform.DOScale(sizeInBin, 0.3f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                draggable.IsDraggable = false;
                enabled = false;
            });
        }
    }
}
