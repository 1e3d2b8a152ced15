/*
 * Collects the player's item filter and sort choices from toggles and hands them back as a JSON
 * object. Show stores the caller's callback. The OK and Cancel buttons both go through
 * ApplyFilterAndSort, which always closes the popup but builds a result only on OK. The "all"
 * toggle copies its current state onto every type toggle.
 */
using UnityEngine;
using System;
using Coma;
using Coma.Data;
using Coma.Utility;
using Newtonsoft.Json.Linq;

namespace Coma.OutGame
{
    public class ItemSortPopup : PopupBase
    {
        [System.Serializable]
        public struct Attributes
        {
            public UIButton ok;
            public UIButton cancel;
            public UIToggle typeAllToggle;
            public UIToggle[] typeToggle;
            public UIToggle[] sortToggle;
        }

        public Attributes attributes;
       	
       	Action<JObject> onResult;
       
		protected override void Start()
		{
			base.Start();

			attributes.ok.transform.SetButtonOnClickHandler(() => ApplyFilterAndSort(true));
			attributes.cancel.transform.SetButtonOnClickHandler(() => ApplyFilterAndSort(false));
			// Ticking or unticking the "all" toggle forces every type toggle to the same state, so
			// one click selects or clears the whole filter.
			EventDelegate.Set(attributes.typeAllToggle.onChange, () =>
			{

				for (int i = 0; i < attributes.typeToggle.Length; ++i)
				{
					attributes.typeToggle[i].value = UIToggle.current.value;
				}
			});
		}

		// filter ex) {"filter":["weapon", "armor", "acc"]}
        // sort ex) {"sort":["lv_l", "grade_l"]}
		public void Show(Action<JObject> OnResult = null)
		{
			base.Show(null);

            // A later Show replaces the stored callback, so only the most recent caller gets the
            // result.
            this.onResult = OnResult;
		}

        void ApplyFilterAndSort(bool ok)
        {
            // The popup closes before the result is built. Cancel ends here, and so does OK when
            // no callback was given.
            Close();

            if(ok && onResult != null)
            {
                JObject result = new JObject();

                JArray filter = new JArray();
                for(int i = 0; i < attributes.typeToggle.Length; ++i)
                {
                    if(attributes.typeToggle[i].value == true)
                    {
                        // The toggle's GameObject name becomes the filter value, so renaming a
                        // toggle object changes what the caller receives. For example, with the
                        // weapon and armor toggles ticked the result holds
                        // "filter":["weapon","armor"]. With nothing ticked it holds an empty
                        // array.
                        filter.Add( attributes.typeToggle[i].name );
                    }
                }

                result["filter"] = filter;

                JArray sort = new JArray();
                for(int i = 0; i < attributes.sortToggle.Length; ++i)
                {
                    if(attributes.sortToggle[i].value == true)
                    {
                        // Sort keys follow the order of sortToggle, not the order in which the
                        // player ticked them.
                        sort.Add( attributes.sortToggle[i].name );
                    }
                }     
                
                result["sort"] = sort;           

                onResult(result);
            }
        }
	}
}
