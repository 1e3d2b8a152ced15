/*
 * Minion bar with ally or enemy colouring; enemy bars are hidden in hardcore stages, and any
 * damage or heal keeps the slider shown for two seconds.
 */
using UnityEngine;

namespace Coma.Game.GUI
{
	public class MiniHealthBarMonster : MiniHealthBar
	{
		private const string spriteNameAlly = "Ingame_MinionHealth_Team";
		private const string spriteNameEnemy = "Ingame_MinionHealth_Enemy";
		
		public override void UpdateSprite()
		{
			if (owner.camp == Field.instance.localPlayerCamp)
			{
				healthSprite.spriteName = spriteNameAlly;
			}
			else
			{
				healthSprite.spriteName = spriteNameEnemy;
			}
		}

		public override void UpdateVisibility()
		{
			if (Field.instance.isHardCoreStage && owner.camp != Field.instance.localPlayerCamp)
			{
				SetVisibleSlider(false);
				return;
			}
			
			base.UpdateVisibility();
		}
		
		public override void AddDamage(Character sender, Power.Type type, Power.Flags flags, float value)
		{
			base.AddDamage(sender, type, flags, value);
			
			// Set after the base call, so hits refresh the exposure window for minions, not just
			// heals.
			exposeStartTime = Time.time;
		}
	}
}
