/*
 * Master bar that picks a selected, ally or enemy sprite and applies master-specific rules for
 * when the slider shows.
 */
using UnityEngine;

namespace Coma.Game.GUI
{
	public class MiniHealthBarMaster : MiniHealthBar
	{
		private const string spriteNameSelected = "Ingame_MasterHealth_Me";
		
		private const string spriteNameAlly = "Ingame_MasterHealth_Team";
		private const string spriteNameEnemy = "Ingame_MasterHealth_Enemy";

		public override void UpdateSprite()
		{
			if (owner.camp == Field.instance.localPlayerCamp)
			{
				Character currentMaster = Field.instance.controller.target;
				if (currentMaster == owner)
				{
					healthSprite.spriteName = spriteNameSelected;
				}
				else
				{
					healthSprite.spriteName = spriteNameAlly;
				}
			}
			else
			{
				healthSprite.spriteName = spriteNameEnemy;
			}
		}

		/// <summary>
		/// Checks run in order: dead masters are hidden, enemies show unless the stage is hardcore,
		/// and allies show during the exposure window or while they are the master being
		/// controlled.
		/// </summary>
		public override void UpdateVisibility()
		{
			if (!owner.alive)
			{
				SetVisibleSlider(false);
				return;
			}

			if (owner.camp != Field.instance.localPlayerCamp)
			{
				SetVisibleSlider(!Field.instance.isHardCoreStage);
				return;
			}
			
			float t = Time.time - exposeStartTime;
			if (t < exposeTime)
			{
				SetVisibleSlider(true);
				return;
			}

			Character currentMaster = Field.instance.controller.target;
			SetVisibleSlider(currentMaster == owner);
		}

		/// <summary>
		/// UpdateVisibility calls this every frame, so a visible bar's sprite follows changes of
		/// the controlled master.
		/// </summary>
		protected override void SetVisibleSlider(bool visible)
		{
			base.SetVisibleSlider(visible);
			
			if (visible)
			{
				UpdateSprite();
			}
		}
	}
}
