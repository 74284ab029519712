/*
 * Owns one slot of the tavern grid: its index, its placement, the unit spawned into it and the
 * input logic attached to it. The controller calls Init once and then SetVisualData to position
 * the cell. After that it calls FillCell, SetInteractiveLogic and ClearCell as saved data changes.
 * ContainsPoint tests drop points against the cell's full rectangle.
 */
using System;
using CoreScripts.BaseScripts;
using CoreScripts.PlayerData.SaveModels.GameItems;
using Game.Enums;
using Game.Tavern.InteractiveLogics;
using Game.Units;
using UnityEngine;

namespace Game.Tavern
{
    public class TavernCell : MonoBehaviour
    {
        [SerializeField] private TavernCellInteractiveLogicWrapper interactiveLogicOfTavernCell;
        
        [SerializeField] private Transform placeForItem;

        private Unit actualUnit;

        private int index;

        private Bounds boundsOfCell;

        public void Init(int index)
        {
            this.index = index;
            interactiveLogicOfTavernCell.Init();
        }

        public int GetIndex => index;
        
        public void SetVisualData(Vector2 position, Vector2 sizeCell)
        {
            transform.position = position;
            // The clickable collider is 70% of the cell's width and full height, so a 2 × 1.8 cell
            // gets a 1.4 × 1.8 collider. The bounds below keep the full 2 × 1.8 for drop tests.
            interactiveLogicOfTavernCell.SetNewSize(new Vector2(sizeCell.x * 0.7f, sizeCell.y));
            boundsOfCell = new Bounds(transform.position.SetZ(0), sizeCell);
        }

        public bool ContainsPoint(Vector2 point)
        {
            return boundsOfCell.Contains(point);
        }
        
        public bool IsEmpty => actualUnit == null;

        public Unit GetActualUnit => IsEmpty ? null : actualUnit;

        public void FillCell(Func<TypeGameUnit, Transform, Unit> getUnitFromPool, GameUnitData data)
        {
            // Overwrites actualUnit without clearing the old unit, so callers clear the cell
            // first, as Refresh does.
            actualUnit = getUnitFromPool.Invoke(data.GetTypeGameUnit, placeForItem);
            actualUnit.Init(data);
        }

        public void SetInteractiveLogic(IInteractiveLogic interactiveLogic)
        {
            interactiveLogicOfTavernCell.SetNewInteractiveLogic(interactiveLogic);
        }
        
        public void ClearCell()
        {
            // Input logic is stopped even when the cell is already empty.
            interactiveLogicOfTavernCell.StopLogic();
            if (IsEmpty)
            {
                return;
            }
            
            actualUnit.ClearUnit();
            actualUnit.gameObject.SetActive(false);
            actualUnit = null;
        }
    }
}
