/*
 * Plays the level-up animation for each equipment slot of a character after an upgrade, and
 * commits the new item data on close. Show fills the item buttons, then starts one ProcessUpgrade
 * coroutine per slot that compares the stored level with the result's level. upgradingCount tracks
 * running animations, and Update stops the looping AudioSource when it reaches zero. Close writes
 * the received items into DataManager and sends account and equip-slot refresh events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonDataClass;
using Newtonsoft.Json.Linq;
using System.Linq;
using Coma.OutGame.Event;
using Newtonsoft.Json;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame
{
	[RequireComponent(typeof(AudioSource))]
	public class ItemUpgradeResultPopup : PopupBase
	{
		[System.Serializable]
		public struct Attributes
		{
			public float levelupDelay;
			public float levelupDecrease;
			public float levelupMin;
			/// <summary>레벨업시 재생할 사운드</summary>
			public AudioSource levelupSFX;
		}

		public Attributes attributes;
		
		#region private

		JArray items;
		
		bool startUpgrade;

		/// <summary>강화 중인 아이템 갯수</summary>
		int upgradingCount = 999;

		#endregion

		#region MonoBehaviour
		
		void Update()
		{
			// Coroutines run up to their first wait inside Show, so upgradingCount is final before
			// startUpgrade is set. If no slot levelled, the audio stops on the next frame.
			if(startUpgrade && upgradingCount <= 0)
			{
				audio.Stop();
				startUpgrade = false;
			}
		}
		#endregion
		
		#region PopupBase

		public override void Close()
		{
			base.Close();

			// items is set only by Show, so closing before Show commits no item data.
			if(items != null)
			{
				for(int i = 0; i < items.Count; i++)
				{
					Singleton<DataManager>.Instance.SetItemData(items[i]);
				}
			}

            EventManager.Send<UpdateAccountInfo>(default(UpdateAccountInfo), false);
			EventManager.Send<RefreshEquipSlot>(default(RefreshEquipSlot), false);

			StopAllCoroutines();
		}
		#endregion
		
		#region public

		public void Show(DC_CHAR master, JArray arrays)
		{
			base.Show(null);
			
			upgradingCount = 0;
			startUpgrade = false;
			
			SetItemInfo(master);
			
			var items = arrays.ToObject<List<DC_ITEM>>();
			
			Transform upgrade = transform.FindChild("Levelups");
			
			// The character has six slots, item_slt1 to item_slt6. Slots absent from the result
			// get -1 and are hidden.
			for(int i = 0; i < 6; i++)
			{
				string key = string.Format("item_slt{0}", (i + 1).ToString());
				long uid = (long)master.GetPropertyValue(key);

				DC_ITEM newItem = items.Find(e=>e.uid==uid);
				DC_ITEM oldItem = Singleton<DataManager>.Instance.FindItem(uid);
					
				if(newItem != null)
				{
					StartCoroutine(ProcessUpgrade(upgrade.GetChild(i), oldItem.lv, newItem.lv));
				}
				else
				{
					StartCoroutine(ProcessUpgrade(upgrade.GetChild(i), -1, -1));
				}
			}

			startUpgrade = true;
			this.items = arrays;

			audio.loop = true;
		}
		
		#endregion
		
		void SetItemInfo(DC_CHAR master)
		{
			ItemButton[] buttons = transform.Find("Items").GetComponentsInChildren<ItemButton>();
			for(int i = 0; i < buttons.Length; i++)
			{
				string key = "item_slt"+(i+1);
				
				object value = master.GetPropertyValue(key);
				
				long uid = -1;
				// A null slot value falls back to uid -1.
				if(value != null) uid = System.Convert.ToInt64(value);

				DC_ITEM item = Singleton<DataManager>.Instance.FindItem(uid);

				bool lockSlot = false;
				// Index 4 is locked below star grade 4 and index 5 below star grade 5.
				if(i == 4)
				{
					lockSlot = master.star_grade < 4;
				}
				else if(i == 5)
				{
					lockSlot = master.star_grade < 5;
				}
				else
				{
					lockSlot = false;
				}

                buttons[i].SetItem(true, lockSlot, item, null);
                buttons[i].collider.enabled = false;
			}
		}

        void SetItemUpgrade(Transform child, int level)
        {
            if(level < 0)
            {
                child.SetActive(false);
                return;
            }

            child.SetActive(true);
            child.ReplayTweeners();

            ZENMETORTextUtil.localize(child, "Label", "Glossary.Common.Level", level.ToString());
        }

		IEnumerator ProcessUpgrade(Transform child, int from, int to)
		{
			// Slots whose level did not change are hidden and never counted.
			if(from < 0 || from == to)
			{
				child.SetActive(false);
				yield break;
			}
			
			child.SetActive(true);
			
			upgradingCount++;
			
			Transform effect = child.Find("Effect_MaxGrowth");
            UILabel label = null;

			effect.SetActive(true);
			float delay = attributes.levelupDelay;
			for(int i = from; i <= to; i++)
			{
				if(effect != null)
				{
					effect.ReplayTweeners();
				}
                
                label = SBBUIUtil.getUIElement<UILabel>(child, "Label", true);
                if(label != null)
                {
                    ZENMETORTextUtil.localize(label, "Glossary.Common.Level", i);
                    label.transform.ReplayTweeners();
                }
                
                // Each step waits levelupDecrease less, floored at levelupMin. With delay 0.5,
                // decrease 0.1 and min 0.2, going from 3 to 5 shows 3, 4 and 5 with waits of 0.4,
                // 0.3 and 0.2 seconds.
                delay = Mathf.Max(delay - attributes.levelupDecrease, attributes.levelupMin);
				yield return new WaitForSeconds(delay);
			}
			// The sound plays once per slot when its count-up ends, and the decrement lets Update
			// see when every slot is done.
			attributes.levelupSFX.Play();
			upgradingCount--;

			yield return 0;
		}
	}
}
