/*
 * Unity component with empty Start and Update hooks, so it adds no behaviour.
 */
using UnityEngine;

public class CityLevelView : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
