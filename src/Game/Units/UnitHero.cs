/*
 * Displays a hero from its HeroGameUnitData and mirrors the data's state in its look. The sprite
 * is picked by level. Busy heroes are drawn at half alpha and free ones at full alpha. The HUD
 * shows only in battle, for living heroes. SetDamage writes health into the data object itself,
 * because Init keeps the reference it was given through an as-cast rather than a copy.
 */
using CoreScripts.BaseScripts;
using DG.Tweening;
using Game.Enums;
using CoreScripts.PlayerData.SaveModels.GameItems;
using UnityEngine;

namespace Game.Units
{
    public class UnitHero : Unit
    {
        [SerializeField] private TextMesh level;
        [SerializeField] private SpriteRenderer skin;
        [SerializeField] private UnitHealthHud healthHud;
        [SerializeField] private DataBaseOfUnits dataBaseOfUnits;
        
        private HeroGameUnitData heroData;

        public override TypeGameUnit GetTypeGameUnit => TypeGameUnit.Hero;
        
        public override GameUnitData GetGameUnitData => heroData;

        public override void Init(GameUnitData data)
        {
            heroData = data as HeroGameUnitData;
            skin.sprite = dataBaseOfUnits.GetUnit(heroData.GetLevel);

            // The level label is shown only when the level is past the end of the sprite list,
            // where sprites repeat. It is hidden otherwise.
            if (dataBaseOfUnits.IsUnitExistInDataBase(heroData.GetLevel) == false)
            {
	            // The level is shown one-based, so GetLevel 5 displays "6".
	            level.text = $"{heroData.GetLevel + 1}";
	            level.gameObject.SetActive(true);
            }
            else
            {
	            level.gameObject.SetActive(false);
            }
        }
        
        public override void ClearUnit()
        {
            heroData = null;
        }
        
        /// <summary>
        /// Reads the data flag only; SetLikeBusy and SetLikeFree change alpha, not this flag.
        /// </summary>
        public bool IsBusy => heroData.IsBusy;

        public bool IsDead => heroData.Health <= 0;

        public void SetActiveHud(bool value)
        {
            healthHud.SetActive(value);
        }

        public void RefreshHud()
        {
            healthHud.SetFillAmmount((float)(heroData.Health / heroData.TargetHealth));
        }

        public void SetDamage(double damage)
        {
            // Health is clamped at 0. On death SetBattleState dims the hero and hides the HUD, and
            // RefreshHud then sets the hidden bar's scale to 0.
            heroData.Health -= damage;
            if (heroData.Health <= 0)
            {
                heroData.Health = 0;
                SetBattleState();
            }
            
            RefreshHud();
        }

        public void SetBattleState()
        {
            // A dead hero only looks busy; the IsBusy flag in its data is not touched.
            if (heroData.Health <= 0)
            {
                SetLikeBusy();
                SetActiveHud(false);
            }
            else
            {
                SetLikeFree();
                SetActiveHud(true);
                RefreshHud();
            }
        }

        public void SetTavernState()
        {
            // The HUD is always hidden in the tavern, whatever the hero's health.
            SetActiveHud(false);
            if (heroData.IsBusy)
            {
                SetLikeBusy();
            }
            else
            {
                SetLikeFree();   
            }
        }
        
        public void SetLikeFree()
        {
            // Stops any hit flash and resets the skin to opaque white first, so the alpha set next
            // is not overwritten by a tween.
            SetColorAsDefault();
            level.color = level.color.SetAlpha(1f);
            skin.color = skin.color.SetAlpha(1f);
        }
        
        public void SetLikeBusy()
        {
            SetColorAsDefault();
            level.color = level.color.SetAlpha(.5f);
            skin.color = skin.color.SetAlpha(.5f);
        }

        public void Bit()
        {
            skin.DOColor((Color.red / 2).SetAlpha(1f), .15f).OnComplete(() => { skin.DOColor(Color.white, .15f); });
        }

        private void SetColorAsDefault()
        {
	        skin.DOKill();
	        skin.color = Color.white;
        }
    }
}
