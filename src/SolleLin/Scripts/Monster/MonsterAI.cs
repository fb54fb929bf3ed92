using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Wanders in a cone ahead of its current heading, splitting each journey into several short,
/// slightly skewed legs before reaching a final point. Movement stays on the XY plane, with z
/// forced to 0.
/// </summary>
public class MonsterAI : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float speed = 5f;
    [SerializeField] private float stopDuration = 0.1f; // Shorter pause to blend with skewing
    [SerializeField] private float skewAngleRange = 15f; // How much each movement changes

    [Header("Wandering Settings")]
    [SerializeField] private float wanderRadius = 5f; // Cone spread distance
    [SerializeField] private float minAngle = -45f; // Left direction limit
    [SerializeField] private float maxAngle = 45f;  // Right direction limit
    [SerializeField] private int minStops = 3;       // Minimum stops per journey
    [SerializeField] private int maxStops = 5;       // Maximum stops per journey

    // threshold distance within which the monster is considered to have arrived at the target location
    [SerializeField] private float _stopThreshold = 0.05f;

    NavMeshAgent _navMeshAgent;
    SpriteRenderer _spriteRenderer;
    Vector3 _finalDestination;
    Vector3 _intermediateDestination;
    //Phase 0 is the intermediate phase starting from the monster's current position to the first intermediate destination
    //Phase 1 is the intermediate phase starting from the first intermediate destination to the second intermediate destination etc.
    int _currentPhase;
    Vector3 _initialPosition;

    int _numStops;
    float _distanceRatio = 0;


    bool _hasReachedInterDestination = false;

    void Awake()
    {
        _navMeshAgent = GetComponent<NavMeshAgent>();

        if (_navMeshAgent == null)
        {
            Debug.LogError("No NavMeshAgent component found on the monster.");
        }

        // Keeps the agent from rotating the transform or re-aligning its up axis, so the sprite
        // stays flat on the XY plane.
        _navMeshAgent.updateRotation = false;
        _navMeshAgent.updateUpAxis = false;

        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // Ensure the monster stays grounded
        _navMeshAgent.baseOffset = 0;
        _navMeshAgent.speed = speed;

        // Start the movement loop
        PickNewWanderDestination();
    }

    void Update()
    {
        UpdateMovementPhase();
        FlipSpriteBasedOnDirection();
    }

    void FlipSpriteBasedOnDirection()
    {
        float velocityX = _navMeshAgent.velocity.x;

        // At exactly zero horizontal velocity the previous facing is kept.
        if (velocityX > 0)
        {
            _spriteRenderer.flipX = false; // Moving Right
        }
        else if (velocityX < 0)
        {
            _spriteRenderer.flipX = true; // Moving Left
        }
    }

    void PickNewWanderDestination()
    {
        _initialPosition = transform.position;
        _finalDestination = GetRandomPointInFront(wanderRadius, minAngle, maxAngle);
        _finalDestination.z = 0;

        // The int overload excludes the upper bound, hence +1: with 3 and 5 this yields 3, 4 or 5
        // stops.
        _numStops = Random.Range(minStops, maxStops + 1);
        // Fixed for the whole journey. With 4 stops the ratio is 0.25, so each leg covers a
        // quarter of the distance still remaining, not of the total.
        _distanceRatio = 1.0f / _numStops;
        _currentPhase = 0;
        _hasReachedInterDestination = false;

        _intermediateDestination = GetSkewedDestination(_finalDestination, skewAngleRange);
        _intermediateDestination.z = 0;

        _navMeshAgent.SetDestination(_intermediateDestination);
    }

    void UpdateMovementPhase()
    {
        // Phase reaches _numStops only after the final destination has been reached and paused at.
        if (_currentPhase >= _numStops)
        {
            StartCoroutine(WaitBeforeNextMove());
        }
        else if (!_hasReachedInterDestination)
        {
            // The flag keeps this from starting a second PauseAndContinue while the first is still
            // waiting.
            if (HasReachedDestination())
            {
                _hasReachedInterDestination = true;
                StartCoroutine(PauseAndContinue());
            }
        }

    }

    // ------------------ Coroutines ------------------ //
    IEnumerator PauseAndContinue()
    {
        // Pause before going to the next intermediate point
        yield return new WaitForSeconds(stopDuration);
        // Phases below _numStops - 1 head to a new skewed point, phase _numStops - 1 heads to the
        // final point, and at _numStops no destination is set so Update starts the next journey.
        _currentPhase++;
        // Instead of going straight to the final point, pick another **random but close** point
        if (_currentPhase < _numStops - 1)
        {
            _intermediateDestination = GetSkewedDestination(_finalDestination, Random.Range(-skewAngleRange, skewAngleRange));
            _navMeshAgent.SetDestination(_intermediateDestination);
        }
        else if (_currentPhase == _numStops - 1)
        {
            _navMeshAgent.SetDestination(_finalDestination);
        }
        _hasReachedInterDestination = false;
    }

    IEnumerator WaitBeforeNextMove()
    {
        yield return new WaitForSeconds(stopDuration);
        PickNewWanderDestination();

    }

    // ------------------ Utility Functions ------------------ //

    Vector3 GetRandomPointInFront(float radius, float minAngle, float maxAngle)
    {
        // Get monster's forward direction
        Vector2 forwardDirection = _navMeshAgent.velocity.normalized;

        // Default to Right if velocity is zero
        if (forwardDirection == Vector2.zero)
        {
            forwardDirection = Vector2.right; // Default to right
        }

        // Get random angle between min/max for wandering
        float randomAngle = Random.Range(minAngle, maxAngle);

        // Convert forward direction to a rotated vector
        Vector2 rotatedDirection = Quaternion.Euler(0, 0, randomAngle) * forwardDirection;

        // The distance is at least 1 unit, so the point is never on top of the monster.
        Vector3 finalPosition = transform.position + (Vector3)rotatedDirection * Random.Range(1f, radius);

        return finalPosition;
    }
    bool HasReachedDestination()
    {
        // Adds the agent's own stopping distance, since the agent halts that far short of the
        // target.
        float threshold = _navMeshAgent.stoppingDistance + _stopThreshold;

        // While a path is still being computed, remainingDistance does not describe the new
        // destination. Without this check, arrival would be reported right after SetDestination.
        bool pathComputed = !_navMeshAgent.pathPending;
        bool closeEnough = _navMeshAgent.remainingDistance <= threshold;

        return pathComputed && closeEnough;
    }

    Vector3 GetSkewedDestination(Vector3 target, float angleOffset)
    {
        Vector3 direction = (target - transform.position).normalized;
        float randomAngle = Random.Range(-angleOffset, angleOffset);
        Vector3 skewedDirection = Quaternion.Euler(0, 0, randomAngle) * direction;

        // Example: target 8 units away with ratio 0.25 gives a 2-unit step, rotated by up to the
        // given angle.
        float distance = Vector3.Distance(transform.position, target) * _distanceRatio;
        Vector3 skewedDestination = transform.position + skewedDirection * distance;
        skewedDestination.z = 0;// Set z = 0 (3D un-impact)
        return skewedDestination;
    }

    public void StopWanderingAndMoveToWaste(Vector3 wastePosition)
    {
        // Stop wandering
        StopAllCoroutines();
        _currentPhase = 0;
        // With phase 0 and the flag set, UpdateMovementPhase does nothing while heading to the
        // waste.
        _hasReachedInterDestination = true;
        _navMeshAgent.SetDestination(wastePosition);

        // Wait until the monster reaches the waste
        StartCoroutine(WaitUntilMonsterReachesWaste(wastePosition));
    }

    IEnumerator WaitUntilMonsterReachesWaste(Vector3 wastePosition)
    {
        // Measured on the transform against _stopThreshold alone, not the agent's remaining
        // distance.
        while (Vector3.Distance(transform.position, wastePosition) > _stopThreshold)
        {
            yield return null;
        }

        // Monster reached waste!
        _navMeshAgent.isStopped = true;
        GetComponent<MonsterEatingBehaviour>().OnMonsterReachedWaste();
    }

    public void ResumeWandering()
    {
        _navMeshAgent.isStopped = false;
        PickNewWanderDestination();
    }

    void OnDrawGizmos()
    {
        // Also skips drawing in the editor before Awake has assigned the agent.
        if (_navMeshAgent == null) return;

        // Draw Wander Radius
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, wanderRadius);

        // Get forward direction
        Vector2 forward = _navMeshAgent.velocity.normalized;
        if (forward == Vector2.zero) forward = Vector2.right; // Default to Right

        Vector3 forward3D = new Vector3(forward.x, forward.y, 0).normalized;
        // Convert min and max angle offsets to world space
        Quaternion minRotation = Quaternion.Euler(0, 0, minAngle);
        Quaternion maxRotation = Quaternion.Euler(0, 0, maxAngle);

        Vector3 minDirection = minRotation * forward3D * wanderRadius;
        Vector3 maxDirection = maxRotation * forward3D * wanderRadius;
        DrawArrow(transform.position, forward3D * 2, Color.blue);
        // Draw Left-Right boundary rays
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + minDirection);
        Gizmos.DrawLine(transform.position, transform.position + maxDirection);
    }

    void DrawArrow(Vector3 start, Vector3 direction, Color color)
    {
        Gizmos.color = color;
        Gizmos.DrawLine(start, start + direction);

        // Draw arrow head
        Vector3 arrowTip = start + direction;
        // Arrow-head strokes point 150° either side of the shaft, each 30% of its length.
        Vector3 arrowLeft = Quaternion.Euler(0, 0, 150) * direction * 0.3f;
        Vector3 arrowRight = Quaternion.Euler(0, 0, -150) * direction * 0.3f;

        Gizmos.DrawLine(arrowTip, arrowTip + arrowLeft);
        Gizmos.DrawLine(arrowTip, arrowTip + arrowRight);
    }

}
