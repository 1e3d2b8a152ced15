/*
 * Base floating bar over a character that shows a health slider and the damage numbers for it.
 * Each frame it decides slider visibility, then advances its texts and returns finished ones to
 * the HUDPanel pool. AddDamage keeps only heals and hits that involve the local player, and
 * subclasses replace the sprite and visibility rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Coma.Utility;

namespace Coma.Game.GUI
{
	public class MiniHealthBar : ObjectLabel
	{
		/// <summary>
		/// Seconds the slider stays visible after exposeStartTime is refreshed.
		/// </summary>
		protected const float exposeTime = 2f;

		protected UISlider healthSlider;
		protected UISprite healthSprite;
		
		private GameObject damageTextRoot;
		
		/// <summary>
		/// The minimum float makes the elapsed time huge, so the slider stays hidden until a heal
		/// or hit refreshes it.
		/// </summary>
		protected float exposeStartTime = float.MinValue;
		
		/// <summary>
		/// Texts in creation order; Last is the one that merged hits add into.
		/// </summary>
		private LinkedList<HUDPanel.DamageText> textList = new LinkedList<HUDPanel.DamageText>();
		
		public Character owner { get; set; }
		
		private bool sliderVisible = true;

		protected override void Awake()
		{
			base.Awake();
			
			healthSlider = GetComponentInChildren<UISlider>();
			healthSprite = healthSlider.transform.FindChild("Foreground").GetComponent<UISprite>();

			damageTextRoot = transform.FindChildRecursive("DamageTextRoot", true).gameObject;
		}

		public virtual void UpdateSprite()
		{
		}

		/// <summary>
		/// The slider object is only touched when visibility actually changes.
		/// </summary>
		protected virtual void SetVisibleSlider(bool visible)
		{
			if (sliderVisible != visible)
			{
				healthSlider.gameObject.SetActive(visible);
				sliderVisible = visible;
			}
		}

		public virtual void UpdateVisibility()
		{
			if (!owner.alive)
			{
				SetVisibleSlider(false);
				return;
			}
			
			float t = Time.time - exposeStartTime;
			SetVisibleSlider(t < exposeTime);
		}

		public void SetHP(float current, float max)
		{
			// For example, 30 of 120 gives a fill of 0.25.
			healthSlider.value = current / max;
		}

		public virtual void AddDamage(Character sender, Power.Type type, Power.Flags flags, float value)
		{
			var localPlayer = Field.instance.controller.target;
			
			// 나의 개별 마스터이거나 마스터를 변경한 적이 있다면 데미지 텍스트 생성
			var isOwned = localPlayer == owner || (owner != null && localPlayer ==  owner.owner);
			var isShooted = localPlayer == sender || (sender != null && localPlayer ==  sender.owner);
			
			//힐인경우 or 내활동을 보여야할경우 (내가 대상일경우, 내가 버프를 쓸경우)
			if(type == Power.Type.Heal || isOwned || isShooted)
			{
				// The send style is used only when the local player dealt the hit; every other
				// shown hit uses the receive style.
				AddDamageText(isShooted, type, flags, value);
			}

			// 아군이면 체력을 그리기 위해 시간을 갱신한다
			if (type == Power.Type.Heal)
			{
				exposeStartTime = Time.time;
			}
		}

		protected override void Update()
		{
			base.Update();

			UpdateVisibility();
			UpdateDamageText();
		}

		protected override void OnChangedLabelVisible()
		{
			if (!GetLabelVisible())
			{
				RemoveAllDamageText();
			}
		}

		protected virtual void OnDisable()
		{
			RemoveAllDamageText();
		}

		private void AddDamageText(bool send, Power.Type type, Power.Flags flags, float value)
		{
			// No text is spawned while the label is hidden.
			if (!GetLabelVisible())
			{
				return;
			}

			// A merged hit adds to the newest text without resetting its timer.
			if (flags.Has(Power.Flags.Additional) && textList.Last != null)
			{
				HUDPanel.DamageText text = textList.Last.Value;
				text.Value += value;
			}
			else
			{
				HUDPanel.DamageText text = HUDPanel.Instance.CreateDamageText(damageTextRoot);
				text.Initialize(send, type, flags, value);
				textList.AddLast(text);
			}

			// Only the local player's critical hits trigger the image, and HUDPanel throttles it.
			if (flags.Has(Power.Flags.Critical) && send)
			{
				HUDPanel.Instance.CreateCriticalText();
			}
		}
		
		private void UpdateDamageText()
		{
			LinkedListNode<HUDPanel.DamageText> next;
			// The next node is read before Remove, because a removed node no longer links to its
			// neighbours.
			for (LinkedListNode<HUDPanel.DamageText> node = textList.First; node != null; node = next)
			{
				next = node.Next;
				if (!node.Value.Update())
				{
					HUDPanel.Instance.ReleaseDamageText(node.Value);
					
					textList.Remove(node);
				}
			}
		}

		private void RemoveAllDamageText()
		{
			for (LinkedListNode<HUDPanel.DamageText> node = textList.First; node != null; node = node.Next)
			{
				HUDPanel.Instance.ReleaseDamageText(node.Value);
			}
			textList.Clear();
		}
	}
}
