/*
 * Runs a one-shot envelope through four phases in order: rising, holding high, falling and holding
 * low. CurrentTime goes from 0 to 1 while rising, stays at 1, falls from 1 to 0, then stays at 0;
 * each phase advances only once the one before it has reached its full length. After the last
 * phase it stops until SetZero restarts it.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerUpStayDownStay {

    public float currentUpTime;
    public float currentUpStayTime;
    public float currentDownTime;
    public float currentDownStayTime;

    public float CurrentTime;

    [SerializeField] private float upTime = 1f;
    [SerializeField] private float upStayTime = 1f;
    [SerializeField] private float downTime = 1f;
    [SerializeField] private float downStayTime = 1f;

    public TimerUpStayDownStay() { }

    public void Update() {
        ForceUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Time left over when a phase completes carries into the next phase in the same call: with
    /// upTime 1, currentUpTime 0.9 and delta 0.3, rising ends at 1 and 0.2 goes to the up-stay. A
    /// phase that is already full passes delta through unchanged.
    /// </summary>
    public void ForceUpdate(float delta) {
        if (currentUpTime < upTime) {
            currentUpTime += delta;
            if (currentUpTime >= upTime) {
                delta = currentUpTime - upTime;
                currentUpTime = upTime;
                CurrentTime = currentUpTime / upTime;
            } else {
                CurrentTime = currentUpTime / upTime;
            }
        }
        if (!IsUp()) {
            return;
        }
        if (currentUpStayTime < upStayTime) {
            currentUpStayTime += delta;
            CurrentTime = 1;
            if (currentUpStayTime >= upStayTime) {
                delta = currentUpStayTime - upStayTime;
                currentUpStayTime = upStayTime;
            }
        }
        if (!IsUpStay()) {
            return;
        }
        if (currentDownTime < downTime) {
            currentDownTime += delta;
            if (currentDownTime >= downTime) {
                delta = currentDownTime - downTime;
                currentDownTime = downTime;
                CurrentTime = 1 - currentDownTime / downTime;
            } else {
                CurrentTime = 1 - currentDownTime / downTime;
            }
        }
        if (!IsDown()) {
            return;
        }
        if (currentDownStayTime < downStayTime) {
            currentDownStayTime += delta;
            CurrentTime = 0;
            if (currentDownStayTime >= downStayTime) {
                // Leftover time is discarded here because no phase follows.
                currentDownStayTime = downStayTime;
            }
        }
    }

    public void SetZero() {
        currentUpTime = 0;
        currentUpStayTime = 0;
        currentDownTime = 0;
        currentDownStayTime = 0;
        CurrentTime = 0;
    }

    /// <summary>
    /// Marks every phase complete, so later updates change nothing and CurrentTime stays 0.
    /// </summary>
    public void SetOne() {
        currentUpTime = upTime;
        currentUpStayTime = upStayTime;
        currentDownTime = downTime;
        currentDownStayTime = downStayTime;
        CurrentTime = 0;
    }

    /// <summary>
    /// Jumps to the end of rising without touching CurrentTime; the next update sets it to 1 in the
    /// high hold.
    /// </summary>
    public void SetUp() {
        currentUpTime = upTime;
        currentUpStayTime = 0;
        currentDownTime = 0;
        currentDownStayTime = 0;
    }

    public bool IsUp() {
        // Exact float equality holds because ForceUpdate clamps each counter to its limit.
        return currentUpTime == upTime;
    }

    public bool IsUpStay() {
        return currentUpStayTime == upStayTime;
    }

    public bool IsDown() {
        return currentDownTime == downTime;
    }

    public bool IsDownStay() {
        return currentDownStayTime == downStayTime;
    }
}
