/*
 * Shows an enemy from its data: a random sprite, a boss label, a health bar, and DOTween colour
 * tweens for a hit, death and revival.
 */
using CoreScripts.BaseScripts;
using DG.Tweening;
using Game.Enums;
using CoreScripts.PlayerData.SaveModels.GameItems;
using UnityEngine;

namespace Game.Units
{
    public class UnitEnemy : Unit
    {
        [SerializeField] private GameObject bossText;
        [SerializeField] private SpriteRenderer skin;
        [SerializeField] private UnitHealthHud healthHud;
        [SerializeField] private DataBaseOfUnits databaseOfEnemies;
        
        private EnemyGameUnitData enemyData;
        
        public override TypeGameUnit GetTypeGameUnit => TypeGameUnit.Enemy;

        public override GameUnitData GetGameUnitData => enemyData;

        public override void Init(GameUnitData data)
        {
            enemyData = data as EnemyGameUnitData;
            // Integer Random.Range excludes its upper bound, so any sprite index from 0 to count −
            // 1 can be picked; the level plays no part.
            skin.sprite = databaseOfEnemies.GetUnit(Random.Range(0, databaseOfEnemies.GetNumberOfUnits));
            // The label shows only when GetLevel is 9, which counts as level 10 when shown
            // one-based.
            bossText.SetActive(enemyData.GetLevel + 1 == 10);
        }

        public void RefreshHud()
        {
            // Divides in double before the cast, so health 30 of 120 gives a bar x scale of 0.25.
            healthHud.SetFillAmmount((float)(enemyData.Health / enemyData.TargetHealth));
        }

        public override void ClearUnit()
        {
            enemyData = null;
        }

        public void Bit()
        {
            // Fades to dark red over 0.15 s and then back to white over 0.15 s.
            skin.DOColor((Color.red / 2).SetAlpha(1f), .15f).OnComplete(() => { skin.DOColor(Color.white, .15f); });
        }

        public void StartDieProcess()
        {
            // Stops any running hit flash so it cannot overwrite the fade to black.
            skin.DOKill();
            skin.DOColor(Color.black, .5f);
        }
        
        public void Resurrection()
        {
            skin.DOKill();
            skin.color = Color.white;
        }
    }
}
