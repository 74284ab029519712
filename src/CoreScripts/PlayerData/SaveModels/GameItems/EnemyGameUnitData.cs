using Game.Enums;

namespace CoreScripts.PlayerData.SaveModels.GameItems
{
    /// <summary>
    /// An enemy of a level index: full health is 100 x (level + 1).
    /// </summary>
    public class EnemyGameUnitData : GameUnitData
    {
        public EnemyGameUnitData(int level)
        {
            GetLevel = level;
            Health = TargetHealth;
        }

        public override TypeGameUnit GetTypeGameUnit => TypeGameUnit.Enemy;

        public int GetLevel { get; }

        public double Health { get; set; }

        public double TargetHealth => 100 * (GetLevel + 1);
    }
}
