/*
 * Popup that counts a combat-power number from its old value to its new one over about a second.
 * An up or down arrow shows the change, with an effect only on a rise. It then waits a set delay
 * and closes itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame
{
    // 누적 전투력
    public class CBPNotification : PopupBase
    {
        public Attributes attributes;

        public void Show(int prev, int current)
        {
            // An unchanged value shows nothing.
            if (prev == current)
            {
                return;
            }

            base.Show();
            
            StopCoroutine("ProcessUpdate");
            StartCoroutine(ProcessUpdate(prev, current));
        }

        IEnumerator ProcessUpdate(int prev, int current)
        {
            var diff = current - prev;

            // 화살표 설정
            if(diff > 0)
            {
                attributes.arrow.transform.rotation = Quaternion.identity;
                attributes.arrow.spriteName = attributes.upArrow;

                attributes.plusEffect.SetActive(true);
            }
            else
            {
                // A drop, the only other case reaching here, uses the down sprite turned 180
                // degrees.
                attributes.arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                attributes.arrow.spriteName = attributes.downArrow;

                attributes.plusEffect.SetActive(false);

            }

            transform.ReplayTweeners();
            
            float t = 0;
            // t grows by RealTime.deltaTime, so the count takes about one second; with prev 1000
            // and current 2000, t of 0.5 shows "1,500".
            while (t < 1)
            {
                attributes.label.text = Mathf.Lerp(prev, current, t).ToString("N0");
                t += RealTime.deltaTime;

                yield return 0;
            }

            // The loop stops before t reaches exactly 1, so the final number is set here.
            attributes.label.text = current.ToString("N0");

            yield return new WaitForSeconds(attributes.delay);

            Close();
        }

        [Serializable]
        public struct Attributes
        {
            public UILabel label;
            public UISprite arrow;
            public float arrowOffset;
            public string upArrow;
            public string downArrow;

            public float delay;
            public GameObject plusEffect;
        }
    }
}
