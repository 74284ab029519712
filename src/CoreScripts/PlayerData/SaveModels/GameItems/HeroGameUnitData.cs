using System.Text.Json.Serialization;
using Game.Enums;

namespace CoreScripts.PlayerData.SaveModels.GameItems
{
    /// <summary>
    /// A hero of a level index: full health is 100 x (level + 1); a busy hero is in the party.
    /// </summary>
    public class HeroGameUnitData : GameUnitData
    {
        [JsonConstructor]
        private HeroGameUnitData()
        {
        }

        public HeroGameUnitData(int level)
        {
            GetLevel = level;
            Health = TargetHealth;
        }

        public override TypeGameUnit GetTypeGameUnit => TypeGameUnit.Hero;

        [JsonInclude] public int GetLevel { get; private set; }

        public bool IsBusy { get; set; }

        public double Health { get; set; }

        public double TargetHealth => 100 * (GetLevel + 1);
    }
}
