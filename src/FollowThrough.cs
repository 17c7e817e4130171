/*
 * Holds the switch a human last pecked and the seconds left before that use counts as finished.
 */
using UnityEngine;


    public class FollowThrough
    {
        public PeckSwitch peckSwitch;
        public float timeLeft;

        public void Clear()
        {
            peckSwitch = null;
        }

    }
