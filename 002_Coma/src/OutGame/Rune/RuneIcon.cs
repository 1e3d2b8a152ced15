/*
 * A rune icon with a count label, used for both the before and after runes of the enchant result.
 * Reset blanks both the icon and the count.
 */
using System;
using Coma.Data;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Coma.OutGame.Rune
{
    public class RuneIcon : MonoBehaviour
    {
        [Tooltip("개수")]
        public UILabel __UI_Label_Count;
        
        [Tooltip("아이콘")]
        public UISprite __UI_Texture_Icon;
        
        void Awake()
        {
            
        }

        public void Reset()
        {
            SetSprite(string.Empty);
            SetCount(0);
        }

        public void SetCount(int count)
        {
            // A count of 0 or below leaves the label empty, so Reset shows no number.
            if (count > 0)
            {
                __UI_Label_Count.text = count.ToString();
            }
            else
            {
                __UI_Label_Count.text = string.Empty;
            }
        }

        public void SetSprite(string spriteName)
        {
            // Only the file name is kept, so "Icons/Rune101" becomes "Rune101".
            __UI_Texture_Icon.spriteName = Path.GetFileName(spriteName);
        }
    }
}
