/*
 * Shows a grade as a row of child star sprites: stars below Value use the on sprite, the rest up
 * to MaxValue use the off sprite, and stars beyond MaxValue are hidden. Each change reapplies this
 * and repositions the grid.
 */
using UnityEngine;

namespace Coma.OutGame
{
	public class GradeStars : MonoBehaviour {

		public UIGrid grid;

		private UISprite[] stars;

		private int _value;

		public int Value
		{
			get
			{
				return this._value;
			}
			set
			{
				if(this._value != value)
				{
					this._value = value;
					this.UpdateGrade();
				}
			}
		}

		private int _maxValue = 5;
		public int MaxValue
		{
			get
			{
				return this._maxValue;
			}
			set
			{
				if(this._maxValue != value)
				{
					this._maxValue = value;
					this.UpdateGrade();
				}
			}
		}

		public string spriteNameOn = "star_on";
		public string spriteNameOff = "star_off";

		public void SetSpriteName(string on, string off)
		{
			this.spriteNameOn = on;
			this.spriteNameOff = off;

			this.UpdateGrade();
		}

		/// <summary>
		/// Stars are collected only here, so setters called before Awake just store values.
		/// </summary>
		void Awake()
		{
			this.stars = this.GetComponentsInChildren<UISprite>();

			// grid 초기화
			this.grid = this.GetComponent<UIGrid>();

			this.UpdateGrade();
		}

		private void UpdateGrade()
		{
			if(stars == null)
				return;

			// Example: five stars, MaxValue 4, Value 2 gives stars 0 and 1 on, stars 2 and 3 off,
			// and star 4 deactivated.
			for(int i = 0; i < stars.Length; i++)
			{
				if(i < this._maxValue)
				{
					if(this._value > i)
					{
						this.stars[i].spriteName = this.spriteNameOn;
					}
					else
					{
						this.stars[i].spriteName = this.spriteNameOff;
					}
				}
				else
				{
					this.stars[i].spriteName = null;
				}

				this.stars[i].gameObject.SetActive(!string.IsNullOrEmpty(this.stars[i].spriteName));
			}

			if(this.grid != null)
				this.grid.Reposition();
		}
	}
}
