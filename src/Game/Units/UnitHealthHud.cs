/*
 * Health bar that fills by stretching the hud transform along x, so 0 is empty and 1 is full; the
 * whole bar can also be hidden.
 */
using UnityEngine;

namespace Game.Units
{
    public class UnitHealthHud : MonoBehaviour
    {
        [SerializeField] private Transform hud;
        
        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        public void SetFillAmmount(float value)
        {
            hud.localScale = new Vector3(value, 1, 1);
        }
    }   
}
