/*
 * Controls one chessman piece on the formation board. initialize fixes its ID and click callback
 * and picks the master or soldier sprite. reset, called from Start and whenever the popup opens,
 * clears tweens and the highlight, re-enables the button, and reloads a master's icon from the
 * master data. setPosition either tweens to a slot position or snaps there, using a move time
 * shared by all pieces.
 */
using UnityEngine;

namespace Coma.OutGame.ArenaRank
{
	public class FormationChessman : MonoBehaviour
	{
		#region UI 요소들

		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("체스말 버튼")] public UIButton Button_Chessman;
			[Tooltip("마스터 이미지")] public UISprite UISprite_Master;
			[Tooltip("졸병 이미지")] public UISprite UISprite_Monster;
			[Tooltip("강조 표시")] public GameObject GameObject_Highlight;
		}
		[Tooltip("UI 요소들")] public UIElements uiElements;

		#endregion

		public ArenaRankGlobals.FormationID id { get; private set; }
		private System.Action<FormationChessman> clickHandler;
		/// <summary>
		/// Static and shared by all pieces; Formation overwrites it in Awake from its inspector
		/// value.
		/// </summary>
		public static float chessmanMoveTime = 1.0f;


		void Start()
		{
			// The callback comes from initialize, so clicks report this piece back to the popup.
			EventDelegate.Set(uiElements.Button_Chessman.onClick, () => { clickHandler(this); });
			reset();
		}

		public void initialize(ArenaRankGlobals.FormationID id, System.Action<FormationChessman> clickHandler)
		{
			this.id = id;
			this.clickHandler = clickHandler;

			switch (id)
			{
				case ArenaRankGlobals.FormationID.Master1:
				case ArenaRankGlobals.FormationID.Master2:
				case ArenaRankGlobals.FormationID.Master3:
				{
					uiElements.UISprite_Master.gameObject.SetActive(true);
					uiElements.UISprite_Monster.gameObject.SetActive(false);

					// The master sprite is left blank here; update later fills it with the icon
					// from the master data.
					uiElements.UISprite_Master.spriteName = null;
					break;
				}
				case ArenaRankGlobals.FormationID.Soldier1:
				case ArenaRankGlobals.FormationID.Soldier2:
				{
					uiElements.UISprite_Master.gameObject.SetActive(false);
					uiElements.UISprite_Monster.gameObject.SetActive(true);

					uiElements.UISprite_Monster.spriteName = "Human1";
					break;
				}
				case ArenaRankGlobals.FormationID.Knight:
				{
					uiElements.UISprite_Master.gameObject.SetActive(false);
					uiElements.UISprite_Monster.gameObject.SetActive(true);

					uiElements.UISprite_Monster.spriteName = "Human2";
					break;
				}
				default:
				{
					uiElements.UISprite_Master.gameObject.SetActive(false);
					uiElements.UISprite_Monster.gameObject.SetActive(false);

					uiElements.UISprite_Master.spriteName = null;
					uiElements.UISprite_Monster.spriteName = null;
					break;
				}
			}
		}

		public void reset()
		{
			// Stops any running move so a reset piece does not keep drifting toward an old target.
			iTween.Stop(gameObject);
			setHighlight(false);
			setEnabled(true);
			update();
		}

		public void setHighlight(bool show)
		{
			uiElements.GameObject_Highlight.SetActive(show);
		}

		public void setEnabled(bool value)
		{
			uiElements.Button_Chessman.isEnabled = value;
		}

		void update()
		{
			// Soldier and knight sprites were fixed in initialize, so only master pieces look up
			// an icon.
			if (id == ArenaRankGlobals.FormationID.None ||
				id == ArenaRankGlobals.FormationID.Soldier1 ||
				id == ArenaRankGlobals.FormationID.Soldier2 ||
				id == ArenaRankGlobals.FormationID.Knight)
			{
				return;
			}

			string spriteName = null;
			int masterID = ArenaRankGlobals.getMasterIDByFormationID(id);
			Data.Master master = Data.Master.Get(masterID);
			if (master != null)
			{
				spriteName = master.icon;
			}

			if (string.IsNullOrEmpty(spriteName))
			{
				uiElements.UISprite_Master.spriteName = string.Empty;
			}
			else
			{
				// Only the file name is used as the sprite name, e.g. "Icons/Masters/abc" becomes
				// "abc".
				uiElements.UISprite_Master.spriteName = System.IO.Path.GetFileName(spriteName);
			}
		}

		public void setPosition(Vector3 v3, bool animation)
		{
			// Stops the previous tween first, so a new move never competes with one still running.
			iTween.Stop(gameObject);

			// A move time of zero or less always snaps, even when animation is requested.
			if (animation && chessmanMoveTime > 0.0f)
			{
				iTween.MoveTo(gameObject, iTween.Hash(
					"position", v3,
					"islocal", true,
					"time", chessmanMoveTime,
					"easetype", iTween.EaseType.easeOutCubic));
			}
			else
			{
				transform.localPosition = v3;
			}
		}
	}
}
