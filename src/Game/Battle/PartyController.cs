using CoreScripts.PlayerData;
using CoreScripts.PlayerData.SaveModels.GameItems;

namespace Game.Battle
{
    /// <summary>
    /// Sends tavern heroes to the party and back; a hero in the party is busy, and the party holds
    /// as many heroes as there are party places.
    /// </summary>
    public class PartyController
    {
        public void TryAddHeroToParty(HeroGameUnitData hero)
        {
            int numberOfBusyHeroes = 0;
            for (int i = 0; PlayerData.DataResources.GetTavernPlaceData(i) != null; i++)
            {
                if ((PlayerData.DataResources.GetTavernPlaceData(i).UnitData as HeroGameUnitData)?.IsBusy == true)
                {
                    numberOfBusyHeroes++;
                }
            }

            if (hero.IsBusy || numberOfBusyHeroes >= PlayerData.DataBattle.GetNumberOfPartyPlaces)
            {
                return;
            }

            hero.IsBusy = true;
            PlayerData.Save();
        }

        public void RemoveHeroFromParty(HeroGameUnitData hero)
        {
            hero.IsBusy = false;
            PlayerData.Save();
        }
    }
}
