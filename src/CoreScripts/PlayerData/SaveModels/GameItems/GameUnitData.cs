using System.Text.Json.Serialization;
using Game.Enums;

namespace CoreScripts.PlayerData.SaveModels.GameItems
{
    /// <summary>
    /// The saved data of a unit.
    /// </summary>
    [JsonDerivedType(typeof(HeroGameUnitData), nameof(TypeGameUnit.Hero))]
    public abstract class GameUnitData
    {
        public abstract TypeGameUnit GetTypeGameUnit { get; }
    }
}
