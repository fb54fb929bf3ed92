/*
 * Makes a monster walk to waste it touches and grow after eating it. A trigger hit on an object
 * with Waste, while no target is held, stores it and asks MonsterAI to move there.
 * OnMonsterReachedWaste then notifies the waste and scales the monster up. After the waste's delay
 * plus fade time, it clears the target and resumes wandering.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class MonsterEatingBehaviour : MonoBehaviour
{
    [SerializeField] private MonsterAI _monsterAI;

    private Waste _targetWaste;
    private NavMeshAgent _navMeshAgent;
    
    [SerializeField]
    private float _growthFactor = 1.1f;// How much the monster grows
    [SerializeField]
    private float _growthDuration = 0.5f;// Time it takes to grow


    private void Awake()
    {
        _navMeshAgent = GetComponent<NavMeshAgent>();
        // Falls back to a MonsterAI on the same GameObject when none is assigned.
        if (_monsterAI == null)
        {
            _monsterAI = GetComponent<MonsterAI>();
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        Waste waste = other.GetComponent<Waste>();

        if (waste != null && _targetWaste == null)
        {
            _targetWaste = waste;
            _monsterAI.StopWanderingAndMoveToWaste(_targetWaste.transform.position);
        }
    }

    public void OnMonsterReachedWaste()
    {
        if (_targetWaste != null)
        {
            _targetWaste.OnMonsterEnter();
            // A 0.5 s delay plus a 1 s fade holds the target for 1.5 s.
            float totalWasteDestructionTime = _targetWaste.FadeTime + _targetWaste.FadeStartDelay;
            StartCoroutine(GrowMonster());
            StartCoroutine(WaitForWasteToDisappear(_targetWaste, totalWasteDestructionTime));
        }
    }

    IEnumerator GrowMonster()
    {
        Vector3 originalScale = transform.localScale;
        // Growth compounds per meal: with 1.1, scale 1 becomes 1.1, then 1.21.
        Vector3 targetScale = originalScale * _growthFactor;

        float elapsedTime = 0f;
        while (elapsedTime < _growthDuration)
        {
            transform.localScale = Vector3.Lerp(originalScale, targetScale, elapsedTime / _growthDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop ends before t reaches 1, so this sets the exact final scale.
        transform.localScale = targetScale;
    }

    IEnumerator WaitForWasteToDisappear(Waste waste, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        _targetWaste = null;
        _monsterAI.ResumeWandering();
    }
}
