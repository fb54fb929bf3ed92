/*
 * Countdown from 120 seconds that ticks only after StartTimer is called. Each Update subtracts
 * frame time and writes the result into timerText as mm:ss. At zero it clamps, stops and logs
 * once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI timerText;

    private float _remainingTime = 120;

    private bool _isTimerRunning = false;

    void Update()
    {
        if (_isTimerRunning)
        {
            UpdateTimer();
        }
    }

    void UpdateTimer()
    {
        _remainingTime -= Time.deltaTime;
        if (_remainingTime <= 0)
        {
            _remainingTime = 0;
            _isTimerRunning = false;
            OnTimerEnd();
        }
        UpdateTimerText(_remainingTime);
    }

    public void StartTimer()
    {
        _isTimerRunning = true;
    }

    void UpdateTimerText(float time)
    {
        int minutes = Mathf.FloorToInt(time / 60);
        // With 75.9 seconds left, minutes is 1 and seconds is 15, shown as 01:15.
        int seconds = Mathf.FloorToInt(time % 60);
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }



    void OnTimerEnd()
    {
        Debug.Log("Timer has ended!");
    }
}
