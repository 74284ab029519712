/*
 * Replaces the test suite's buttons with cheats that change player data. They add tavern and party
 * places, add a hero, add merges in batches of 1, 10 and 100, and reset all saves. Each lambda
 * runs only when its button is pressed, not when GenerateTestButton is called.
 */
using CoreScripts.PlayerData;
using UnityEngine.SceneManagement;
using Dordevel;

namespace Tools.ForEditor
{
    public class TestOnMobileController
    {
        public void GenerateTestButton()
        {
            DordevelTestSuite.Instance.ClearButtons();

            DordevelTestSuite.Instance.AddButton("Add\nTavern place",
                () => { PlayerData.DataResources.AddNewTavernPlace(); });

            DordevelTestSuite.Instance.AddButton("Add\nParty place",
                () => { PlayerData.DataBattle.AddPartyPlace(); });

            DordevelTestSuite.Instance.AddButton("Add\nHero lvl 2",
                () => { PlayerData.DataResources.AddNewHeroToTavern(1, -1); });

            DordevelTestSuite.Instance.AddButton("Add\nMerge",
                () => { PlayerData.DataResources.AddMerge(); });

            DordevelTestSuite.Instance.AddButton("Add\n10Merge", () =>
            {
                for (int i = 0; i < 10; i++)
                {
                    PlayerData.DataResources.AddMerge();
                }
            });

            DordevelTestSuite.Instance.AddButton("Add\n100Merge", () =>
            {
                for (int i = 0; i < 100; i++)
                {
                    PlayerData.DataResources.AddMerge();
                }
            });
            
            // Order matters here: the saves are cleared, the in-memory player data is destroyed,
            // and only then is the Init scene loaded, so the game starts again from empty saves.
            DordevelTestSuite.Instance.AddButton("CLEAR\nSAVES", () =>
            {
                PlayerData.ClearAllSaves();
                PlayerData.Destroy();
                SceneManager.LoadSceneAsync("Init");
            });
        }
    }
}
