/*
 * Tests the saves, the party and tavern rules, unit visuals and scene behavior through a GameHost,
 * mixing direct calls on PlayerData and PartyController with typed commands such as drag, tap,
 * button, wait and show. The constructor points PERSISTENT_DATA_PATH at a fresh temp directory
 * before starting the host, so each test begins from a new game. Screen runs commands and returns
 * the sorted sprite and text lines that show prints, and the tests compare them with expected
 * layouts. Tests that reload from disk call Destroy, LoadSaves and Init in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreScripts.PlayerData;
using CoreScripts.PlayerData.SaveModels.GameItems;
using Game.Battle;
using Game.Enums;
using Game.Units;
using Host;
using Tools;
using Tools.Helpers;
using Tutorial;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The rules of the saves and the party, then what a player does, through the host's scenes and
    /// the commands a user types, with the branches it rests on. Each test has its own saves.
    /// </summary>
    public class TavernTests
    {
        /// <summary>
        /// Sorted show output of a new game: two hero0 sprites in the first two cells of the top
        /// row, both fully opaque.
        /// </summary>
        private static readonly string[] NewGame = { "sprite hero0 at 180,1144 alpha 1", "sprite hero0 at 540,1144 alpha 1" };

        private readonly GameHost host = new GameHost();

        public TavernTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own empty
            // directory, and it is set before Start so the host's saves land there.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
            host.Start();
        }

        /// <summary>
        /// Gives null when the place is not open, since GetTavernPlaceData(3) is null in a new
        /// game, or when the place holds no HeroGameUnitData.
        /// </summary>
        private static HeroGameUnitData Hero(int place) => PlayerData.DataResources.GetTavernPlaceData(place).UnitData as HeroGameUnitData;

        /// <summary>
        /// Takes a unit from the first PoolOfUnits found in the loaded scene.
        /// </summary>
        private static Unit NewUnit(TypeGameUnit type) => UnityEngine.Object.FindFirstObjectByType<PoolOfUnits>().GetUnit(type, null);

        /// <summary>
        /// Runs the commands, then gives the sprites and texts that show prints, sorted.
        /// </summary>
        private string[] Screen(params string[] commands)
        {
            foreach (string command in commands)
            {
                host.Run(command);
            }

            // Sorting makes the comparison independent of the order in which show prints objects.
            return host.Run("show").Split('\n').Where(x => x.StartsWith("sprite") || x.StartsWith("text")).Order().ToArray();
        }

        [Fact]
        public void FullPartyRefusesAHeroUntilAPlaceIsAdded()
        {
            PartyController party = new PartyController();
            // A new game has one party place (one AddPartyPlace gives 2), so Hero(0) fills it and
            // Hero(1) is refused until a second place is added.
            party.TryAddHeroToParty(Hero(0));
            party.TryAddHeroToParty(Hero(1));
            Assert.False(Hero(1).IsBusy);
            PlayerData.DataBattle.AddPartyPlace();
            party.TryAddHeroToParty(Hero(1));
            Assert.True(Hero(1).IsBusy);
        }

        [Fact]
        public void FullTavernTakesNoHero()
        {
            // With -1 the tavern picks the place: the level-0 hero goes to free place 2, and the
            // level-3 hero finds no free place, so place 2 keeps level 0 and place 3 stays closed.
            PlayerData.DataResources.AddNewHeroToTavern(0, -1);
            PlayerData.DataResources.AddNewHeroToTavern(3, -1);
            Assert.Equal(0, Hero(2).GetLevel);
            Assert.Null(PlayerData.DataResources.GetTavernPlaceData(3));
        }

        [Fact]
        public void NoPlaceOpensPast15()
        {
            // Starting from 3 places, 20 adds would give 23, but place 14 is the last that opens,
            // so the tavern is capped at 15.
            for (int i = 0; i < 20; i++)
            {
                PlayerData.DataResources.AddNewTavernPlace();
            }

            Assert.NotNull(PlayerData.DataResources.GetTavernPlaceData(14));
            Assert.Null(PlayerData.DataResources.GetTavernPlaceData(15));
        }

        [Fact]
        public void TutorialEndsWithTheFirstMerge()
        {
            Assert.True(TutorialController.IsTutorialActive());
            PlayerData.DataResources.AddMerge();
            Assert.False(TutorialController.IsTutorialActive());
        }

        [Fact]
        public void WhatWasSavedIsThereAfterLoadSavesAndInit()
        {
            new PartyController().TryAddHeroToParty(Hero(0));
            PlayerData.DataResources.AddNewTavernPlace();
            // The place opened on the line before is index 3, which is where this level-4 hero is
            // placed.
            PlayerData.DataResources.AddNewHeroToTavern(4, 3);
            PlayerData.DataBattle.AddPartyPlace();
            PlayerData.DataResources.AddMerge();
            // Destroy drops the data in memory, LoadSaves reads it back from disk, and Init
            // rebuilds it, so the asserts only pass if each change was written.
            PlayerData.Destroy();
            PlayerData.LoadSaves();
            PlayerData.Init();
            Assert.True(Hero(0).IsBusy);
            Assert.Equal(4, Hero(3).GetLevel);
            Assert.Equal(2, PlayerData.DataBattle.GetNumberOfPartyPlaces);
            Assert.Equal(1, PlayerData.DataResources.GetNumberOfMerges);
        }

        [Fact]
        public void ClearAllSavesGivesANewGame()
        {
            PlayerData.DataResources.AddNewHeroToTavern(3, -1);
            // After clearing and reloading, place 2 is empty again, as in a new game.
            PlayerData.ClearAllSaves();
            PlayerData.Destroy();
            PlayerData.LoadSaves();
            PlayerData.Init();
            Assert.Null(Hero(2));
        }

        [Fact]
        public void StartGivesAnalyticsTheInspectorIdAndLoadsTheGame()
        {
            Amplitude.Instance.init(null);
            // Start sets the analytics key again from the expected string, replacing the null from
            // init.
            host.Start();
            Assert.Equal("placeholder-amplitude-id", Amplitude.Instance.GetApiKey);
            Assert.Equal(NewGame, Screen());
        }

        [Fact]
        public void TavernLaysOutFifteenCellsInThreeColumnsAndFiveRows()
        {
            // Twelve adds open all 15 places, and 13 new heroes plus the two starting heroes fill
            // every cell; in "sprite heroN at x,y alpha a", token 3 is the position.
            string[] commands = Enumerable.Repeat("button Add Tavern place", 12).Concat(Enumerable.Repeat("button Add Hero lvl 2", 13)).ToArray();
            // Three columns at 180, 540 and 900, and five rows going down from 1144 in steps of
            // about 207.
            IEnumerable<string> cells = from y in new[] { 1144, 937, 730, 522, 315 } from x in new[] { 180, 540, 900 } select $"{x},{y}";
            Assert.Equal(cells.Order(), Screen(commands).Select(x => x.Split(' ')[3]).Order());
        }

        [Fact]
        public void TavernShowsHeroesByLevelWithThePartyDimmed()
        {
            new PartyController().TryAddHeroToParty(Hero(0));
            host.Start();
            // A hero in the party stays in its tavern cell but is drawn at alpha 0.5.
            Assert.Equal(new[] { "sprite hero0 at 180,1144 alpha 0.5", NewGame[1] }, Screen());
        }

        [Fact]
        public void HeroPastTheSpriteListShowsItsLevelOnAPooledUnit()
        {
            // The merge leaves hero1 at 540 and frees place 0, which takes the level-5 hero; "wait
            // 0" lets the screen catch up with the change made directly on the data.
            host.Run("drag 180 1144 540 1144");
            PlayerData.DataResources.AddNewHeroToTavern(5, -1);
            // That hero is drawn with the hero4 sprite plus a "6" label on the same cell.
            Assert.Equal(new[] { "sprite hero1 at 540,1144 alpha 1", "sprite hero4 at 180,1144 alpha 1", "text \"6\" at 180,1144 alpha 1" }, Screen("wait 0"));
        }

        [Fact]
        public void TapOnAHeroInThePartyTakesItOut()
        {
            new PartyController().TryAddHeroToParty(Hero(0));
            host.Start();
            // Tapping the dimmed party hero takes it out of the party, so it goes back to alpha 1.
            Assert.Equal(NewGame, Screen("tap 180 1144"));
            Assert.False(Hero(0).IsBusy);
        }

        [Fact]
        public void DragAboveTheTavernSendsAHeroToThePartyOnceTheTutorialIsOver()
        {
            // While the tutorial is active, a drag ending at y 1600, above the top row, does
            // nothing; after Add Merge ends it, the same drag sends hero0 to the party.
            Assert.Equal(NewGame, Screen("drag 180 1144 540 1600"));
            Assert.Equal(new[] { "sprite hero0 at 180,1144 alpha 0.5", NewGame[1] }, Screen("button Add Merge", "drag 180 1144 540 1600"));
        }

        [Fact]
        public void TapOnAnEmptyCellAndDropBelowTheTavernChangeNothing()
        {
            // 900,1144 is the empty third cell, and y 100 is below the bottom row.
            Assert.Equal(NewGame, Screen("button Add Merge", "tap 900 1144", "drag 180 1144 540 100"));
        }

        [Fact]
        public void DragOntoAHeroOfTheSameLevelMergesThem()
        {
            // The two level-0 heroes become one hero1 on the target cell, the source cell empties,
            // and the merge count rises to 1.
            Assert.Equal(new[] { "sprite hero1 at 540,1144 alpha 1" }, Screen("drag 180 1144 540 1144"));
            Assert.Equal(1, PlayerData.DataResources.GetNumberOfMerges);
        }

        [Fact]
        public void DropOnTheSourceCellOrOnAnotherLevelMergesNothing()
        {
            // Add Hero lvl 2 puts a hero1 at 900; neither the drop on its own cell nor the drop on
            // that higher-level hero changes any cell.
            Assert.Equal(NewGame.Append("sprite hero1 at 900,1144 alpha 1"), Screen("button Add Hero lvl 2", "drag 180 1144 180 1144", "drag 180 1144 900 1144"));
            Assert.Equal(0, PlayerData.DataResources.GetNumberOfMerges);
        }

        [Fact]
        public void HeroInBattleTakesDamageDownToZeroAndFlashesWhenHit()
        {
            UnitHero hero = (UnitHero)NewUnit(TypeGameUnit.Hero);
            hero.Init(new HeroGameUnitData(0));
            hero.SetBattleState();
            Transform hud = hero.GetComponentInChildren<UnitHealthHud>().transform;
            SpriteRenderer skin = hero.GetComponent<SpriteRenderer>();
            // Thirty damage leaves the bar at 0.7 of its width, which fits a full health of 100.
            hero.SetDamage(30);
            Assert.Equal(0.7, hud.localScale.x, 3);
            // Bit tints the hero: green is below 1 after 0.1 seconds and back to 1 by 0.6 seconds.
            hero.Bit();
            host.Run("wait 0.1");
            Assert.True(skin.color.g < 1);
            host.Run("wait 0.5");
            Assert.Equal(1, skin.color.g);
            // Damage beyond the remaining health stops at 0, and the dead hero fades to alpha 0.5
            // with its bar hidden.
            hero.SetDamage(500);
            Assert.Equal(0, ((HeroGameUnitData)hero.GetGameUnitData).Health);
            Assert.Equal(0.5, skin.color.a);
            Assert.False(hud.gameObject.activeSelf);
        }

        [Fact]
        public void EnemyShowsTheBossLabelOnlyAtLevelTenAndDiesAndComesBack()
        {
            UnitEnemy enemy = (UnitEnemy)NewUnit(TypeGameUnit.Enemy);
            GameObject boss = enemy.GetComponentInChildren<TextMesh>().gameObject;
            // Level index 8 shows no boss label and index 9 does, the tenth level in the test's
            // name.
            enemy.Init(new EnemyGameUnitData(8));
            Assert.False(boss.activeSelf);
            enemy.Init(new EnemyGameUnitData(9) { Health = 250 });
            Assert.True(boss.activeSelf);
            SpriteRenderer skin = enemy.GetComponent<SpriteRenderer>();
            Assert.StartsWith("enemy", skin.sprite.name);
            // The bar reads 0.25 for health 250 only after RefreshHud, which fits a full health of
            // 1000.
            enemy.RefreshHud();
            Assert.Equal(0.25, enemy.GetComponentInChildren<UnitHealthHud>().transform.localScale.x, 3);
            enemy.Bit();
            // After 0.7 seconds of dying the red channel is 0, and Resurrection brings it back to
            // 1 within 0.2 seconds.
            enemy.StartDieProcess();
            host.Run("wait 0.7");
            Assert.Equal(0, skin.color.r);
            enemy.Resurrection();
            host.Run("wait 0.2");
            Assert.Equal(1, skin.color.r);
        }

        [Fact]
        public void BackKeyRaisesTheEventOnceWhileTheInitSceneMakesASecondHandler()
        {
            int presses = 0;
            Action press = () => presses++;
            BackPressHandler.BackPressEvent += press;
            // Loading Init again makes a second handler, yet one back press still counts once.
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Init");
            host.Run("back");
            // The event is static, so the handler is removed to keep this counter out of later
            // tests.
            BackPressHandler.BackPressEvent -= press;
            Assert.Equal(1, presses);
        }

        [Fact]
        public void CounterRaisesEachSecondUntilItsSceneIsGone()
        {
            List<ulong> seconds = new List<ulong>();
            CounterOfSecond.SecondChangedEvent += seconds.Add;
            host.Run("wait 2.5");
            // By 2.5 seconds the counter has raised 1 and 2; clearing saves reloads the scene, and
            // nothing more arrives in the next 1.2 seconds.
            host.Run("button CLEAR SAVES");
            host.Run("wait 1.2");
            Assert.Equal(new ulong[] { 1, 2 }, seconds);
        }

        [Fact]
        public void TestButtonsChangeTheSavesAndClearSavesStartsANewGame()
        {
            // The merge buttons add 1, 10 and 100, giving 111, and Add Hero lvl 2 puts a level-1
            // hero in place 2.
            Screen("button Add Tavern place", "button Add Party place", "button Add Hero lvl 2", "button Add Merge", "button Add 10Merge", "button Add 100Merge");
            Assert.Equal(1, Hero(2).GetLevel);
            Assert.NotNull(PlayerData.DataResources.GetTavernPlaceData(3));
            Assert.Equal(2, PlayerData.DataBattle.GetNumberOfPartyPlaces);
            Assert.Equal(111, PlayerData.DataResources.GetNumberOfMerges);
            Assert.Equal(NewGame, Screen("button CLEAR SAVES"));
        }

        [Fact]
        public void ProgressIsThereAfterARestart()
        {
            host.Run("drag 180 1144 540 1144");
            // Starting the host again reloads from disk, so the merged hero1 is still there.
            host.Start();
            Assert.Equal(new[] { "sprite hero1 at 540,1144 alpha 1" }, Screen());
        }

        [Fact]
        public void TextMeshHelperGivesTheLabelItsSortingLayerAndOrder()
        {
            Renderer label = NewUnit(TypeGameUnit.Hero).GetComponentInChildren<TextMeshHelper>().GetComponent<Renderer>();
            // The label's renderer is on layer "Default" with order 1.
            Assert.Equal("Default", label.sortingLayerName);
            Assert.Equal(1, label.sortingOrder);
        }
    }
}
