using CoreScripts.PlayerData.SaveModels.GameItems;

namespace CoreScripts.PlayerData.SaveModels.PlayerDatas.Other
{
    /// <summary>
    /// An open tavern place; UnitData is null while it is empty.
    /// </summary>
    public class TavernPlace
    {
        public GameUnitData UnitData { get; set; }
    }
}
