/*
 * Keeps 15 tavern cells in step with the saved tavern places and handles the outcome of hero input
 * in them. On Awake, TavernInitializer builds or tops up the cell list and lays it out as a grid
 * of 3 columns and 5 rows; because of ExecuteInEditMode this also runs in the editor. Init must
 * then supply the unit pool, the party controller and the merge action before Refresh is called.
 * Refresh fills cells from saved data and attaches hero logic whose click and drop callbacks come
 * back here. A drop on a cell asks for a merge; a drop elsewhere above world y 0 tries to add the
 * hero to the party.
 */
using System;
using System.Collections.Generic;
using Game.Battle;
using Game.Enums;
using Game.Tavern.InteractiveLogics;
using Game.Units;
using JetBrains.Annotations;
using CoreScripts.PlayerData;
using CoreScripts.PlayerData.SaveModels.GameItems;
using CoreScripts.PlayerData.SaveModels.PlayerDatas.Other;
using Tutorial;
using Tutorial.Enums;
using UnityEngine;

namespace Game.Tavern
{
    [ExecuteInEditMode]
    public class TavernController : MonoBehaviour
    {
		[SerializeField] private TavernCell prefabOfTavernCell;
		[SerializeField] private Transform parentOfTavernCells;

		/// <summary>
		/// Serialized, so cells added by TavernInitializer in edit mode can persist with the scene.
		/// </summary>
		[SerializeField] private List<TavernCell> tavernCells = new List<TavernCell>();

		protected Func<TypeGameUnit, Transform, Unit> GetUnitFromPool;
		protected Action<TavernCell, TavernCell> TryMerge;

		private PartyController partyController;

		private void Awake()
		{
			new TavernInitializer(prefabOfTavernCell, parentOfTavernCells, tavernCells).Init();
		}

		public void Init([NotNull] Func<TypeGameUnit, Transform, Unit> getUnitFromPool, PartyController partyController, Action<TavernCell, TavernCell> tryMerge)
		{
			GetUnitFromPool = getUnitFromPool;
			this.partyController = partyController;
			TryMerge = tryMerge;
		}

		public void Refresh()
		{
			for (int i = 0; i < 15; i++)
			{
				TavernPlace data = PlayerData.DataResources.GetTavernPlaceData(i);
				// A null place hides its cell; an existing place reactivates a hidden cell before
				// filling it.
				if (data == null)
				{
					tavernCells[i].gameObject.SetActive(false);
					continue;
				}
				if (tavernCells[i].gameObject.activeSelf == false)
				{
					tavernCells[i].gameObject.SetActive(true);
				}

				if (data.UnitData != null)
				{
					// Uses reference equality: a cell is left alone only when it already shows the
					// very same data object. Separate data with equal values still respawns the
					// unit.
					if (tavernCells[i].IsEmpty == false && ReferenceEquals(data.UnitData, tavernCells[i].GetActualUnit.GetGameUnitData))
					{
						continue;
					}
					
					tavernCells[i].ClearCell();
					
					tavernCells[i].FillCell(GetUnitFromPool, data.UnitData);
					
					// Only heroes get input logic. Other types get null, so their cells ignore
					// input.
					IInteractiveLogic interactiveLogic = null;
					if (data.UnitData.GetTypeGameUnit == TypeGameUnit.Hero)
					{
						interactiveLogic = new HeroInteractiveLogic(tavernCells[i], GetUnitFromPool, CheckClickCell, CheckEndDrag);
					}
					
					tavernCells[i].SetInteractiveLogic(interactiveLogic);
				}
				else
				{
					tavernCells[i].ClearCell();
				}
			}
		}

		private void CheckClickCell(TavernCell sourceCell)
		{
			// Box units, and any type not listed, do nothing. A clicked hero that is busy is
			// removed from the party, and then its look is refreshed from its data.
			switch (sourceCell.GetActualUnit.GetTypeGameUnit)
			{
				case TypeGameUnit.Box:
					break;
					
				case TypeGameUnit.Hero:
					UnitHero hero = sourceCell.GetActualUnit as UnitHero;
					HeroGameUnitData data = sourceCell.GetActualUnit.GetGameUnitData as HeroGameUnitData;
					if (hero.IsBusy)
					{
						partyController.RemoveHeroFromParty(data);
					}
					hero.SetTavernState();
					break;
			}
		}
		
		private void CheckEndDrag(TavernCell sourceCell, Vector2 pointOfEndDrag)
		{
			switch (sourceCell.GetActualUnit.GetTypeGameUnit)
			{
				case TypeGameUnit.Box:
					break;
					
				case TypeGameUnit.Hero:
					UnitHero hero = sourceCell.GetActualUnit as UnitHero;
					HeroGameUnitData data = sourceCell.GetActualUnit.GetGameUnitData as HeroGameUnitData;
					
					// Tests every cell, including the one the drag began from, so dropping back on
					// the source also calls TryMerge.
					var mergeCell = FindTavernCellByPoint(pointOfEndDrag);
					if (mergeCell != null)
					{
						hero.SetTavernState();
						TryMerge.Invoke(sourceCell, mergeCell);
						return;
					}

					// If the drop lands outside all cells, a hero above world y 0 is offered to
					// the party, except while the MergeHero tutorial scenario is active. Otherwise
					// only its look is reset.
					if (pointOfEndDrag.y > 0)
					{
						if (TutorialController.IsTutorialActive() == false || TutorialController.GetActiveTypeTutorialScenario != TypeTutorialScenario.MergeHero)
						{
							partyController.TryAddHeroToParty(data);
						}
					}
					hero.SetTavernState();
					break;
			}
		}
		
		private TavernCell FindTavernCellByPoint(Vector2 point)
		{
			for (int i = 0; i < tavernCells.Count; i++)
			{
				if (tavernCells[i].ContainsPoint(point))
				{
					return tavernCells[i];
				}
			}
			return null;
		}
    }

    public class TavernInitializer
    {
	    private TavernCell prefabOfTavernCell;
	    private Transform parentOfTavernCells;
	    private List<TavernCell> tavernCells;

	    public TavernInitializer(TavernCell prefabOfTavernCell, Transform parentOfTavernCells, List<TavernCell> tavernCells)
	    {
		    this.prefabOfTavernCell = prefabOfTavernCell;
		    this.parentOfTavernCells = parentOfTavernCells;
		    this.tavernCells = tavernCells;
	    }
	    
	    /// <summary>
	    /// Throws when no prefab is set. As an example, bounds of 6 × 9 world units give 2 × 1.8
	    /// cells with the first centre at (min.x + 1, max.y − 0.9). The index is row × 3 + column,
	    /// so indexes 0 to 2 form the top row from left to right. Awake ignores the returned
	    /// bounds.
	    /// </summary>
	    public Bounds Init()
	    {
		    if (prefabOfTavernCell == null)
		    {
			    throw new UnityException("prefabOfTavernCell == null");
		    }

		    // Only tops up the list: a list longer than 15 is kept, but only its first 15 cells
		    // are laid out.
		    if (tavernCells.Count < 15)
		    {
			    RepairNumberOfCells();
		    }

		    Camera camera = Camera.main;

		    // The grid spans the full screen width and the band from 11% to 65% of the viewport
		    // height, measured from the bottom.
		    Vector2 min = camera.ViewportToWorldPoint(new Vector3(0, 0.11f, 0));
		    Vector2 max = camera.ViewportToWorldPoint(new Vector3(1, 0.65f, 0));
		    Bounds bounds = new Bounds((max + min) / 2, max - min);

		    Vector2 sizeCell = new Vector2(bounds.size.x / 3, bounds.size.y / 5);

		    float x = bounds.min.x + sizeCell.x / 2;
		    float y = bounds.max.y - sizeCell.y / 2;
		    Debug.Log(string.Format("SizeCell: {0}", sizeCell));
		    for (int i = 0; i < 5; i++)
		    {
			    for (int j = 0; j < 3; j++)
			    {
				    int index = (i * 3) + j;
				    tavernCells[index].Init(index);
				    tavernCells[index].SetVisualData(new Vector2(x, y), sizeCell);
				    
				    x += sizeCell.x;
			    }

			    x = bounds.min.x + sizeCell.x / 2;
			    y -= sizeCell.y;
		    }
		    return bounds;
	    }
	    

	    private void RepairNumberOfCells()
	    {
		    // New cells go under parentOfTavernCells and are appended, so 12 existing cells lead
		    // to 3 new ones.
		    int repairNumber = 15 - tavernCells.Count;
		    for (int i = 0; i < repairNumber; i++)
		    {
			    TavernCell cell = GameObject.Instantiate(prefabOfTavernCell, parentOfTavernCells);
			    tavernCells.Add(cell);
		    }
	    }
    }
}
