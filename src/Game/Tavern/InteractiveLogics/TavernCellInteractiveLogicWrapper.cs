/*
 * Receives pointer click and drag events from Unity's event system for a tavern cell and passes
 * each one to whichever IInteractiveLogic is currently set. With no logic set, or after StopLogic,
 * every event is ignored, so an idle cell keeps the component without unhooking it. Init must run
 * before SetNewSize, because Init finds the BoxCollider2D that the pointer hits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tavern.InteractiveLogics
{
    public class TavernCellInteractiveLogicWrapper : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private BoxCollider2D boxCollider;
        
        private IInteractiveLogic interactiveLogic;

        public void Init()
        {
            // Takes the first BoxCollider2D found on this object or its children.
            boxCollider = GetComponentInChildren<BoxCollider2D>();
        }

        public void SetNewSize(Vector2 newSize)
        {
            boxCollider.size = newSize;
        }
        
        public void SetNewInteractiveLogic(IInteractiveLogic interactiveLogic)
        {
            this.interactiveLogic = interactiveLogic;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactiveLogic == null)
            {
                return;
            }
            
            interactiveLogic.OnClick(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (interactiveLogic == null)
            {
                return;
            }
            
            interactiveLogic.OnStartDrag(eventData);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            if (interactiveLogic == null)
            {
                return;
            }
            
            interactiveLogic.OnDragProcess(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (interactiveLogic == null)
            {
                return;
            }
            
            interactiveLogic.OnEndDrag(eventData);
        }

        public void StopLogic()
        {
            // TavernCell.ClearCell calls this, so a cleared cell stops reacting until a new logic
            // is set.
            interactiveLogic = null;
        }
    }
}
