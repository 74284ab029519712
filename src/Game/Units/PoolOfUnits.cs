using System.Collections.Generic;
using Game.Enums;
using UnityEngine;

namespace Game.Units
{
    /// <summary>
    /// Makes units from the prefabs and keeps them; a unit turned off is back in the pool and is
    /// reused before a new one is made.
    /// </summary>
    public class PoolOfUnits : MonoBehaviour
    {
        [SerializeField] private List<Unit> prefabsOfUnits = new List<Unit>();

        private readonly List<Unit> units = new List<Unit>();

        /// <summary>
        /// The unit is put at the parent's position with the prefab's scale, and turned on.
        /// </summary>
        public Unit GetUnit(TypeGameUnit typeGameUnit, Transform parent)
        {
            Unit prefab = prefabsOfUnits.Find(x => x.GetTypeGameUnit == typeGameUnit);
            Unit unit = units.Find(x => x.GetTypeGameUnit == typeGameUnit && x.gameObject.activeSelf == false);
            if (unit == null)
            {
                unit = Instantiate(prefab);
                units.Add(unit);
            }

            unit.transform.parent = parent;
            unit.transform.localPosition = Vector3.zero;
            unit.transform.localScale = prefab.transform.localScale;
            unit.gameObject.SetActive(true);
            return unit;
        }
    }
}
