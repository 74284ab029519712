/*
 * Lets a tavern cell that holds a hero be clicked and dragged. A click goes straight to the click
 * callback. A drag spawns a separate copy of the hero from the pool, which follows the pointer
 * while the original is dimmed. On release the copy is cleared and deactivated, the original's
 * look is restored, and the world-space drop point goes to the end-drag callback. Start, process
 * and end of a drag each do nothing while the hero's data is marked busy.
 */
using Game.Enums;
using Game.Units;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tavern.InteractiveLogics
{
    public class HeroInteractiveLogic : IInteractiveLogic
    {
        private TavernCell actualCell;
        private UnitHero hero;
        private UnitHero dragableHero;
        
        private System.Action<TavernCell> onClickCallBack;
        private System.Action<TavernCell, Vector2> onEndDragCallback;
        private System.Func<TypeGameUnit, Transform, Unit> getUnitFromPool;

        /// <summary>
        /// Expects the cell to hold a UnitHero already, and applies its tavern look at once.
        /// </summary>
        public HeroInteractiveLogic(TavernCell tavernCell, [NotNull] System.Func<TypeGameUnit, Transform, Unit> getUnitFromPool, [NotNull] System.Action<TavernCell> onClickCallBack, [NotNull] System.Action<TavernCell, Vector2> onEndDragCallback)
        {
            this.actualCell = tavernCell;
            this.getUnitFromPool = getUnitFromPool;
            this.onClickCallBack = onClickCallBack;
            this.onEndDragCallback = onEndDragCallback;

            hero = actualCell.GetActualUnit as UnitHero;
            hero.SetTavernState();
        }

        public void OnClick(PointerEventData data)
        {
            onClickCallBack.Invoke(actualCell);
        }

        public void OnStartDrag(PointerEventData data)
        {
            if (hero.IsBusy)
            {
                return;
            }
            
            // Only dims the original; the busy flag in its data stays unchanged, so the IsBusy
            // checks in later drag steps still pass.
            hero.SetLikeBusy();
            // A null parent puts the copy at the scene root, outside the cell's layout.
            dragableHero = getUnitFromPool.Invoke(hero.GetTypeGameUnit, null) as UnitHero;
            dragableHero.Init(hero.GetGameUnitData);

            // Based on the original's world scale, so an original with lossyScale 1 gives the copy
            // a local scale of 1.5.
            dragableHero.transform.localScale = hero.transform.lossyScale * 1.5f;
            dragableHero.SetActiveHud(false);
            
            StepOfDrag(data);
        }

        public void OnDragProcess(PointerEventData data)
        {
            if (hero.IsBusy)
            {
                return;
            }
            
            StepOfDrag(data);
        }

        public void OnEndDrag(PointerEventData data)
        {
            if (hero.IsBusy)
            {
                return;
            }
            
            // Covers an end event with no copy, for example when the drag start returned early.
            if (dragableHero == null)
            {
                return;
            }
            
            hero.SetTavernState();
            
            dragableHero.ClearUnit();
            dragableHero.gameObject.SetActive(false);
            dragableHero = null;
            
            // The Vector3 result becomes a Vector2 here, so the callback gets only x and y.
            onEndDragCallback.Invoke(actualCell, Camera.main.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, 1f)));
        }

        private void StepOfDrag(PointerEventData data)
        {
            // Depth 1 is the distance from the camera used by ScreenToWorldPoint, and the copy is
            // placed 0.6 world units below the point under the pointer.
            dragableHero.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, 1f)) + Vector3.down * 0.6f;
        }
    }
}
