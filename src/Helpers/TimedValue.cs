/*
 * Holds a value that expires when its timer runs out. Each Update subtracts the frame time, and
 * the call after the timer reaches zero resets the value to default; with 0.01 left and a 0.016
 * frame, the value survives one more call. As a struct, it changes only the variable Update is
 * called on.
 */
using UnityEngine;

namespace Helpers
{
    public struct TimedValue<T>
    {
        public T value;
        public float timeLeft;

        public void Update()
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;
            }
            else
            {
                value = default;
            }
        }

        public void Clear()
        {
            timeLeft = 0f;
            value = default;
        }
    }
}
