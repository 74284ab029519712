/*
 * After Init starts it, counts real-time seconds and raises the static SecondChangedEvent with the
 * running total, first 1, then 2, and so on. The count is unaffected by Time.timeScale.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Tools
{
    public class CounterOfSecond : MonoBehaviour
    {
        public static event Action<ulong> SecondChangedEvent;

        private ulong seconds;

        public void Init()
        {
            StartCoroutine(Timer());
        }

        private IEnumerator Timer()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(1f);

                seconds++;
                SecondChangedEvent?.Invoke(seconds);
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
            // The static event outlives this object, so every subscriber is dropped when it is
            // destroyed.
            SecondChangedEvent = null;
        }
    }
}
