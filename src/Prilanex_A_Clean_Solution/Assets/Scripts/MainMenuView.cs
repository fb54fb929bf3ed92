/*
 * Attaches to the main menu object; both Unity callbacks are empty.
 */
using UnityEngine;

public class MainMenuView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
