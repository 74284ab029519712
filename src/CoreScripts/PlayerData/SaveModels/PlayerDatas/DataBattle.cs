using System.Text.Json.Serialization;

namespace CoreScripts.PlayerData.SaveModels.PlayerDatas
{
    /// <summary>
    /// The number of party places; a new game has one.
    /// </summary>
    public class DataBattle
    {
        [JsonInclude] private int numberOfPartyPlaces = 1;

        public int GetNumberOfPartyPlaces => numberOfPartyPlaces;

        public void AddPartyPlace()
        {
            numberOfPartyPlaces++;
            PlayerData.Save();
        }
    }
}
