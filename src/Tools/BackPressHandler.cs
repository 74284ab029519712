/*
 * Keeps one handler alive across scene loads and raises the static BackPressEvent when Escape is
 * pressed, which is also the key Android's back button sends. Any later copy destroys itself in
 * Start.
 */
using System;
using UnityEngine;

namespace Tools
{
    public class BackPressHandler : MonoBehaviour
    {
        private static BackPressHandler current;

        public static event Action BackPressEvent;
        
        private void Start()
        {
            if (current != null)
            {
                Destroy(gameObject);
                return;
            }

            current = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
	        if (Input.GetKeyDown(KeyCode.Escape) == false)
	        {
		        return;
	        }

	        BackPressEvent?.Invoke();
        }
    }
}
