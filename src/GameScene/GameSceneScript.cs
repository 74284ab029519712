using CoreScripts.PlayerData;
using CoreScripts.PlayerData.SaveModels.GameItems;
using CoreScripts.PlayerData.SaveModels.PlayerDatas.Other;
using Game.Battle;
using Game.Tavern;
using Game.Units;
using Tools;
using Tools.ForEditor;
using UnityEngine;

namespace GameScene
{
    /// <summary>
    /// Starts the Game scene: hands the tavern its unit pool, party and merge, starts the second
    /// counter and the test buttons, and refreshes the tavern every frame.
    /// </summary>
    public class GameSceneScript : MonoBehaviour
    {
        [SerializeField] private TavernController tavernController;
        [SerializeField] private PoolOfUnits poolOfUnits;
        [SerializeField] private CounterOfSecond counterOfSecond;

        private void Start()
        {
            tavernController.Init(poolOfUnits.GetUnit, new PartyController(), TryMerge);
            counterOfSecond.Init();
            new TestOnMobileController().GenerateTestButton();
        }

        private void Update()
        {
            tavernController.Refresh();
        }

        /// <summary>
        /// Two free heroes of the same level in two cells become one hero of the next level in the
        /// target cell; anything else changes nothing.
        /// </summary>
        private void TryMerge(TavernCell sourceCell, TavernCell targetCell)
        {
            TavernPlace sourcePlace = PlayerData.DataResources.GetTavernPlaceData(sourceCell.GetIndex);
            HeroGameUnitData source = sourcePlace.UnitData as HeroGameUnitData;
            HeroGameUnitData target = PlayerData.DataResources.GetTavernPlaceData(targetCell.GetIndex)?.UnitData as HeroGameUnitData;
            if (sourceCell == targetCell || target == null || source.GetLevel != target.GetLevel || source.IsBusy || target.IsBusy)
            {
                return;
            }

            sourcePlace.UnitData = null;
            PlayerData.DataResources.AddNewHeroToTavern(target.GetLevel + 1, targetCell.GetIndex);
            PlayerData.DataResources.AddMerge();
        }
    }
}
