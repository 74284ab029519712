/*
 * Abstract base for pooled units: each one reports its type and data, takes its data in Init and
 * drops it in ClearUnit.
 */
using Game.Enums;
using CoreScripts.PlayerData.SaveModels.GameItems;
using UnityEngine;

namespace Game.Units
{
    public abstract class Unit : MonoBehaviour
    {
        public abstract TypeGameUnit GetTypeGameUnit { get; }
        public abstract GameUnitData GetGameUnitData { get; }

        public abstract void Init(GameUnitData data);
        public abstract void ClearUnit();
    }
}
