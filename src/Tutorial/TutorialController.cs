using CoreScripts.PlayerData;
using Tutorial.Enums;

namespace Tutorial
{
    /// <summary>
    /// The MergeHero scenario runs until the player's first merge.
    /// </summary>
    public static class TutorialController
    {
        public static TypeTutorialScenario GetActiveTypeTutorialScenario => PlayerData.DataResources.GetNumberOfMerges == 0 ? TypeTutorialScenario.MergeHero : TypeTutorialScenario.None;

        public static bool IsTutorialActive()
        {
            return GetActiveTypeTutorialScenario != TypeTutorialScenario.None;
        }
    }
}
