/*
 * On-screen joystick fed by NGUI press and drag messages, exposing a normalized direction in
 * position that is zero when idle. Press records the touch point; Hold measures from the fixed
 * origin, TouchAndHold moves both sprites to the touch and measures from there, and TouchAndFollow
 * drags the origin along behind the finger. Releasing puts both sprites back at defaultPosition
 * and clears the direction. In tutorial step 0, a focus event can set stopDrag so the next drag
 * cancels the touch.
 */
using UnityEngine;
using Coma.OutGame.Event;
using Coma.Utility;
using Coma.Data;

namespace Coma.Game.GUI
{
	public class Joystick : MonoBehaviour
	{
		public enum JOYSTICKTYPE
		{
			Hold = 0,
			TouchAndHold = 1,
			TouchAndFollow = 2
		}
		
		public JOYSTICKTYPE				type;
		public float					clampRadius					= 50;			// 움직일수 있는 최대 반경
		public float					deadZoneDistance			= 20;			// 최소 이동 거리
		public Vector2					defaultPosition				= new Vector2(-172, -242);
		
		private GameObject 				thumb;										// 손잡이 object
		private GameObject 				thumbOrigin;								// 땡겨진 손잡이의 원래 위치를 나타내는 object
		
		/// <summary>
		/// Screen position captured on press; the drag measures from here.
		/// </summary>
		private Vector2 				lockPosition;

		/// <summary>
		/// Path length dragged since the press, summed from delta magnitudes, so moving out and
		/// back still counts toward the dead zone; used only by Hold.
		/// </summary>
		private float 					moveDistance;
		
		private bool					stopDrag;
		public Vector2 position { get; private set; }
		
		//---------
		// Private Methods
		//---------	
		private void Start()
		{
			//event 등록
			EventManager.Add<SetFocusButton>(OnSetFocusButton);

			thumb			= transform.Find("Thumb").gameObject;
			thumbOrigin		= transform.Find("ThumbOrigin").gameObject;
			
			ReleaseJoystick();
		}
		
		private void ReleaseJoystick()
		{
			thumbOrigin.transform.localPosition	= defaultPosition;
			thumb.transform.localPosition		= defaultPosition;
			position						= Vector2.zero;
		}
		
		private void LockJoystick(Vector2 position)
		{
			lockPosition	= position;
			moveDistance = 0;
		}
		
		private void OnPress(bool pressed)
		{
			if(pressed)
			{
				LockJoystick(UICamera.lastEventPosition);
				//fixed진 아니라도 드레그만 훅하면 동일히 작동 해야 함.
				if(type != JOYSTICKTYPE.Hold)
				{
					thumbOrigin.transform.position = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
					thumb.transform.position = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
				}
				else
				{
					// In Hold mode, the press is handled as a zero-length drag so the thumb jumps
					// to the touch at once.
					OnDrag(Vector2.zero);
				}
			}
			else
			{
				ReleaseJoystick();
			}
		}
		
		private void OnDrag(Vector2 delta)
		{
			// Clearing the touch's dragged and pressed targets stops further drag messages to this
			// control for that touch, and the stick resets.
			if(UICamera.currentTouch!=null && stopDrag)
			{
				stopDrag= false;
				UICamera.currentTouch.dragged = null;
				UICamera.currentTouch.pressed = null;
				ReleaseJoystick();
				return;
			}
			
			Vector2 direction = Vector2.zero;
			if(type == JOYSTICKTYPE.Hold)
			{
				// Example with clampRadius 50: a touch 80 px right of the origin clamps to (50,
				// 0), the thumb is drawn 50 px right, and position becomes (1, 0) once at least 20
				// px have been dragged.
				Vector3 originPosition	= UICamera.currentCamera.WorldToScreenPoint(thumbOrigin.transform.position);
				direction = UICamera.lastEventPosition - new Vector2(originPosition.x, originPosition.y);
				direction = Vector3.ClampMagnitude(direction, clampRadius);
				thumb.transform.position = UICamera.currentCamera.ScreenToWorldPoint(originPosition + (Vector3)direction);
		
				moveDistance += delta.magnitude;
				position = (moveDistance >= deadZoneDistance) ? direction.normalized : Vector2.zero;
			}
			else if (type == JOYSTICKTYPE.TouchAndHold)
			{
				direction = UICamera.lastEventPosition - lockPosition;
				direction = Vector3.ClampMagnitude(direction, clampRadius);
				thumb.transform.position = UICamera.currentCamera.ScreenToWorldPoint(lockPosition + direction);
				position = direction.normalized;
			}
			else if (type == JOYSTICKTYPE.TouchAndFollow)
			{
				// Example: lock at (0,0) and finger at (80,0) give (-80,0), which clamps to
				// (-50,0); the lock moves to (30,0), staying 50 px behind the finger, and position
				// is (1,0).
				direction = lockPosition - UICamera.lastEventPosition;
				if(direction.magnitude > clampRadius)
				{
					direction = Vector2.ClampMagnitude(direction, clampRadius);
					lockPosition = UICamera.lastEventPosition + direction;

					thumbOrigin.transform.position = UICamera.currentCamera.ScreenToWorldPoint(lockPosition);
				}
				thumb.transform.position = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
				position = -direction.normalized;
			}	
		}
		
		//튜토리얼 이벤트
		private void OnSetFocusButton(SetFocusButton data)
		{
			// Acts only at tutorial step 0: focus on any other named button blocks dragging, and a
			// Remove event clears the block because it is checked last.
			if(Singleton<DataManager>.Instance.GetTutorialStep() == 0)
			{
				if(!string.IsNullOrEmpty(data.name) && !data.name.Equals("UIJoystick"))
					stopDrag = true;
				
				if(data.type == SetFocusButton.Type.Remove)
					stopDrag = false;
			}
		}
	}
}
