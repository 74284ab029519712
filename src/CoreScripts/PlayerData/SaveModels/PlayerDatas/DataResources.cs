using System.Collections.Generic;
using System.Text.Json.Serialization;
using CoreScripts.PlayerData.SaveModels.GameItems;
using CoreScripts.PlayerData.SaveModels.PlayerDatas.Other;

namespace CoreScripts.PlayerData.SaveModels.PlayerDatas
{
    /// <summary>
    /// The open tavern places, in the order they opened, and the number of merges made. A new game
    /// has 3 places with a hero of level index 0 in the first two.
    /// </summary>
    public class DataResources
    {
        private const int MaxNumberOfTavernPlaces = 15;

        [JsonInclude] private List<TavernPlace> tavernPlaces = new List<TavernPlace>
        {
            new TavernPlace { UnitData = new HeroGameUnitData(0) },
            new TavernPlace { UnitData = new HeroGameUnitData(0) },
            new TavernPlace()
        };

        [JsonInclude] private int numberOfMerges;

        public int GetNumberOfMerges => numberOfMerges;

        /// <summary>
        /// Null for a place that is not open.
        /// </summary>
        public TavernPlace GetTavernPlaceData(int index)
        {
            return index < tavernPlaces.Count ? tavernPlaces[index] : null;
        }

        public void AddNewTavernPlace()
        {
            if (tavernPlaces.Count >= MaxNumberOfTavernPlaces)
            {
                return;
            }

            tavernPlaces.Add(new TavernPlace());
            PlayerData.Save();
        }

        /// <summary>
        /// Place -1 means the first empty place; with no empty place nothing is added.
        /// </summary>
        public void AddNewHeroToTavern(int level, int place)
        {
            if (place == -1)
            {
                place = tavernPlaces.FindIndex(x => x.UnitData == null);
            }

            if (place == -1)
            {
                return;
            }

            tavernPlaces[place].UnitData = new HeroGameUnitData(level);
            PlayerData.Save();
        }

        public void AddMerge()
        {
            numberOfMerges++;
            PlayerData.Save();
        }
    }
}
