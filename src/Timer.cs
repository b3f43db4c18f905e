/*
 * Counts a time in seconds down on fixed updates, shows it as mm:ss in an optional Text, and
 * invokes OnTimerEnd once it reaches zero. StartTimer launches the coroutine; PauseTimer and
 * ContinueTimer toggle isRunning, which the coroutine checks on each step, while StopTimer halts
 * it without invoking the event. SetTime, IncreaseTime and DecreaseTime change the time directly
 * and refresh the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class Timer : MonoBehaviour {

    public float		timerTime;
    [SerializeField]
    Text				timerText;
    public UnityEvent   OnTimerEnd;
    bool				isRunning;
        // Use this for initialization
	void Awake () {
    }
	
	void Start () {
	}

    public void SetTime(float time) {
        timerTime = time;

        UpdateText();
    }

    public void StartTimer(float time) {
        timerTime = time;
        StartCoroutine(TimerCoroutine());
    }

    public void StartTimer() {

        StartCoroutine(TimerCoroutine());
    }

    private void UpdateText()
    {
        if(timerText != null)
        {
            timerText.text = timeToMinutes(timerTime);
        }
    }

    IEnumerator TimerCoroutine() {
        isRunning = true;

        // The do-while waits one fixed step before its first check, so even a timer started at
        // zero invokes OnTimerEnd one step later.
        do {
            yield return new WaitForFixedUpdate();

            // While paused the loop keeps waiting without subtracting, so it cannot finish unless
            // another method lowers timerTime.
            if (isRunning) {
                timerTime -= Time.fixedDeltaTime;
                UpdateText();
            }
        } while(timerTime > 0);

        isRunning = false;
        OnTimerEnd.Invoke();
    }

    /// <summary>
    /// Returns a string in (mm:ss) format froma a time in seconds (0.0f- 3600.0f)
    /// </summary>
    /// <param name="floatTime"></param>
    /// <returns></returns>
    public string timeToMinutes(float floatTime) {
        // Example: 125.7 floors to 125, giving 02:05; anything above 3600 shows 60:00 and anything
        // below zero shows 00:00.
        floatTime = Mathf.Clamp(floatTime, 0.0f, 3600.0f);
        var intTime = Mathf.FloorToInt(floatTime);

        int minutes = intTime / 60;
        int seconds = intTime % 60;

        return minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    public void IncreaseTime(int timeToincrase) {

        timerTime += timeToincrase;
        UpdateText();
    }

    public void DecreaseTime(int timeToDecrease) {

        timerTime -= timeToDecrease;
        // Clamps to 0 to 3600, the same range timeToMinutes shows; IncreaseTime has no such clamp.
        timerTime = Mathf.Clamp(timerTime, 0, 3600);
        UpdateText();
    }

    public void PauseTimer() {
        isRunning = false;
    }

    public void ContinueTimer() {
        isRunning = true;
    }

    public string GetTimerTime() {
        return timeToMinutes(timerTime);
    }

    public void StopTimer() {
        // Stops the countdown without invoking OnTimerEnd, and leaves isRunning as it was.
        StopAllCoroutines();
    }

}
