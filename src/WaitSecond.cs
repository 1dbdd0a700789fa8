/*
 * Repeating countdown timer meant to be polled once per fixed update.
 */
using UnityEngine;
public class WaitSecond {

    float fWaitTime;
    float fTimer;

    public WaitSecond()
    {
        fWaitTime = 0;
        fTimer = 0;
    }

    public WaitSecond(float _time)
    {
        fWaitTime = _time;
        fTimer = _time;
    }


    public bool WaitTimer() {

        // Example: with a 0.05 s wait and a 0.02 s fixed step, calls leave 0.03, 0.01 and -0.01,
        // then the fourth call returns true and reloads. A zero wait returns true on every call.
        if (fTimer <= 0)
        {
            fTimer = fWaitTime;
            return true;
        }
        else
        {
            fTimer -= Time.fixedDeltaTime; //deltaTime에서 fixedDeltaTime으로 변경
        }
        return false;

    }

    public void Reset()
    {
        fTimer = fWaitTime;
    }

    public void setWaitTime(float _time)
    {
        fWaitTime = _time;
        fTimer = _time;
    }

}
