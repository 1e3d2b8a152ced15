/*
 * Turns joystick input into a movement direction and handles one held game button at a time. Each
 * Update first clears a button that was already released, then reads the stick into the MoveStatus
 * flags. FixDirection can lock the direction, and a fresh press or a large turn of the stick
 * releases that lock. Button presses arrive as NotifyButton touch events and go through
 * UpdateButton, which selects a skill on the target when a button is pressed and runs the core or
 * the target's skill when it is released. The joystick is known only after UIWasLoaded, and the
 * buttons array is filled only in Awake; the public properties read both.
 */
using UnityEngine;
using System;

using Coma.Game.GUI;

namespace Coma.Game
{
	public class Controller : MonoBehaviour
	{
        // MEMBER VARIABLES &____________________________________________________________________________________________

        protected Joystick joystick = null;

        /// <summary>
        /// Holds the movement flags and the last stored direction; UpdateDirection writes both,
        /// while FixDirection changes only the flags.
        /// </summary>
        private MoveStatus moveStatus = new MoveStatus();
        /// <summary>
        /// One Button per Button.Type, indexed by the enum's integer value; Awake fills every slot,
        /// so attack, skill and UpdateButton expect Awake to have run.
        /// </summary>
        private Button[] buttons = new Button[Button.typeCount];
        /// <summary>
        /// The button currently being handled, or null; while it is set, UpdateButton ignores
        /// presses of any other button.
        /// </summary>
        private Button button = null;

        // SERIALIZABLE VARIABLES &_______________________________________________________________________________________

        public float fixedInputReleaseDeltaAngle = 10.0f;

        // OBJECT VARIABLES &_____________________________________________________________________________________________

        [NonSerialized]
        public Character target = null;

        // PROPERTIES &___________________________________________________________________________________________________

        public bool busy // 사용가능한 입력이 있는지?
        {
            get
            {
                bool ok = true;

                return ((moving || attack || (skill == ok))); // moving, attack, skill 중 하나라도 활성화 되어 있으면 true
            }
        }

        public bool moving // 이동 입력이 있고, 방향을 고정하지 않은 상태인지?
        {
            // Input alone is not enough: once FixDirection has locked the direction, stick input
            // leaves this false until UpdateDirection releases the lock.
            get { return moveStatus.state.Has(MoveStatus.State.Input) && (fixing == false); }
        }

        private bool fixing // 방향이 고정된 상태인지?
        {
            get { return moveStatus.state.Has(MoveStatus.State.Fixed); }
        }

        public Vector3 direction
        {
            get { return moveStatus.direction; }
        }

        public Vector3 destination
        {
            // With a target the direction becomes an offset from it: a target at (2,0,3) and a
            // direction of (1,0,0) give (3,0,3); without a target the direction itself is
            // returned.
            get { return (target != null) ? target.position + direction : direction; }
        }

        public bool attack
        {
            // Only Down counts, so a button already moved to Up reads false here until Update
            // returns it to Idle.
            get { return buttons[(int)Button.Type.Attack].state == Button.State.Down; }
        }

        public bool skill
        {
            get
            {
                // Walks Skill1 through Skill4 by integer value, so Attack and Core never count as
                // skills.
                for (int i = (int)Button.Type.Skill1; i <= (int)Button.Type.Skill4; i++)
                {
                    if (buttons[i].state == Button.State.Down)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        // UNITY MESSAGES &_______________________________________________________________________________________________

        private void Awake()
        {
            EventManager.Add<Event.UIWasLoaded>(OnUIWasLoaded);

            for (int i = 0; i < Button.typeCount; i++)
            {
                buttons[i] = new Button();
                // The index-to-enum conversion works because Type declares its members without
                // explicit values, numbered from 0 in order.
                buttons[i].type = i.ToEnum<Button.Type>();
            }
        }

        private void Start()
        {
            EventManager.Add<Event.NotifyButton>(OnNotifyButtonEvent);
        }

        void OnUIWasLoaded(Event.UIWasLoaded data)
        {
            // Until this event fires the joystick is null and UpdateDirection sees no input.
            joystick = GameScene.Instance.joystick;
        }

		/// <summary>
		/// A lock is set only while stick input exists; a request without input is ignored. Either
		/// way the Changed flag raised by UpdateDirection is cleared.
		/// </summary>
		public void FixDirection(bool fix)
		{
			if(fix)
			{
				if(moveStatus.state.Has(MoveStatus.State.Input)) // 이동 입력이 있는 상태일 경우
				{
					moveStatus.state |= MoveStatus.State.Fixed;
				}
			}
			else
			{
				if(moveStatus.state.Has(MoveStatus.State.Fixed))
				{
					moveStatus.state &= ~MoveStatus.State.Fixed;
				}
			}

			moveStatus.state &= ~MoveStatus.State.Changed;
		}

        private void Update()
        {
            // A button in Up was already handled by UpdateButton on release; returning it to Idle
            // and clearing the reference lets a new press be accepted.
            if (button != null && button.state == Button.State.Up)
            {
                // 이미 소스를 받아서 사용한 버튼 초기화
                button.state = Button.State.Idle;
                button = null;
            }

            UpdateDirection();
            UpdateButtons();
        }

        void UpdateDirection()
        {
            Vector3 direction = Vector3.zero;

            // 조이스틱 우선으로 움직임
            if (joystick != null)
            {
                // Stick x maps to world x and stick y to world z, so the direction lies on the
                // horizontal plane.
                direction.x = joystick.position.x;
                direction.z = joystick.position.y;
            }

            if (direction.magnitude != 0.0f) // 입력이 있는 상태
            {
                // Runs only on the first frame of a new press. The no-input branch never clears
                // Fixed, so a lock left from the previous press is dropped here and Changed is
                // raised.
                if (moveStatus.state.Has(MoveStatus.State.Input) == false)
                {
                    moveStatus.state |= MoveStatus.State.Input;

                    if (moveStatus.state.Has(MoveStatus.State.Fixed))
                    {
                        moveStatus.state &= ~MoveStatus.State.Fixed;
                        moveStatus.state |= MoveStatus.State.Changed;
                    }
                }

                if (moveStatus.state.Has(MoveStatus.State.Fixed))
                {
                    // While locked, turning the stick by at least fixedInputReleaseDeltaAngle
                    // degrees breaks the lock: locked along (1,0,0) with the stick at (0.7,0,0.7)
                    // is 45 degrees, which releases it at the default of 10.
                    if (Vector3.Angle(moveStatus.direction, direction) >= fixedInputReleaseDeltaAngle)
                    {
                        moveStatus.state &= ~MoveStatus.State.Fixed;
                        moveStatus.state |= MoveStatus.State.Changed; // 방향 고정 -> 방향 고정 해제
                    }
                }
            }
            else // 입력이 없는 상태
            {
                moveStatus.state &= ~MoveStatus.State.Input; // 입력 해제
                moveStatus.state &= ~MoveStatus.State.Changed; // 방향 고정 -> 방향 고정 해제 처리 완료
            }

            // The stored direction freezes while locked; otherwise it follows the stick and
            // becomes zero with no input. A lock released above takes the new direction in this
            // same frame.
            if (moveStatus.state.Has(MoveStatus.State.Fixed) == false)
            {
                moveStatus.direction = direction;
            }
        }

        void UpdateButtons()
        {
        }

        void UpdateButton(Button.Type type, Button.State state, Button.Source source)
        {
            // A press is taken only when no button is held; a release arriving with nothing held
            // is ignored.
            if (button == null)
            {
                if (state == Button.State.Down)
                {
                    int index = (int)type;

                    button = buttons[index];
                    button.state = state;
                    button.source = source;

                    if (type != Button.Type.Attack)
                    {
                        if (target != null) // 타겟이 있으면 스킬 선택
                        {
                            // The skill index is the offset from Skill1: Skill1 gives 0 and Skill4
                            // gives 3, while Core, the last member, gives 4.
                            int skillIndex = index - (int)Button.Type.Skill1;
                            target.SelectSkill(skillIndex);
                        }
                    }
                }
            }
            else
            {
                // Events for any other type while a button is held are dropped; only the held type
                // can move to Up.
                if (button.type == type)
                {
                    button.state = state;

                    if (type != Button.Type.Attack)
                    {
                        if (state == Button.State.Up)
                        {
                            if (type == Button.Type.Core)
                            {
                                var core = Field.instance.core;
                                if(core != null)
                                {
                                    core.RunSkill();
                                }
                            }
                            else // 스킬 시전
                            {
                                if(target != null)
                                {
                                    // The skill fires on release only if the target can act and
                                    // its queued action is a skill; DoSkill receives true only
                                    // when the press came from the keyboard.
                                    if(target.skillable && target.nextAction != null)
                                    {
                                        if(target.nextAction.type == CharacterAction.Type.Skill)
                                        {
                                            target.DoSkill(button.source == Button.Source.Keyboard);
                                            target.logic.OnControlInputed(); // 사용자 입력: 캐릭터 로직
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the held button without running any release action.
        /// </summary>
        public void ResetButton()
        {
            if (button != null)
            {
                button.state = Button.State.Idle;
                button = null;
            }
        }

        private void OnNotifyButtonEvent(Event.NotifyButton data)
        {
            // Began maps to Down, and both Ended and Canceled map to Up; other touch phases change
            // nothing.
            switch (data.state)
            {
                case TouchPhase.Began:
                {
                    UpdateButton(data.type, Button.State.Down, Button.Source.UI);

                    break;
                }
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                {
                    UpdateButton(data.type, Button.State.Up, Button.Source.UI);

                    break;
                }
            }
        }

        public void OnSkillButtonCancelled(int index)
        {
            // index is zero-based from Skill1, so 0 means Skill1 and 3 means Skill4.
            int type = (int)Button.Type.Skill1 + index;
            // Resets only when that exact skill is the held button and still active, so cancelling
            // any other skill leaves the current press untouched.
            if (button != null && (int)button.type == type && (int)button.state != (int)Button.State.Idle)
            {
                ResetButton();
            }
        }

        // NESTED CLASSES &_______________________________________________________________________________________________

        public class Button
        {
            // MEMBER VARIABLES &_________________________________________________________________________________________

            public Type type;
            public State state;
            public Source source;

            // PROPERTIES &_______________________________________________________________________________________________

            public static int typeCount // 캐릭터 액션 타입의 갯수
            {
                // Counts the names declared in Type, so the buttons array grows with new members;
                // the current list gives six.
                get { return System.Enum.GetNames(typeof(Type)).Length; }
            }

            // ENUM &_____________________________________________________________________________________________________

            public enum Type
            {
                Attack,
                Skill1,
                Skill2,
                Skill3,
                Skill4,
                Core
            }

            public enum Source
            {
                UI,
                Keyboard
            }

            public enum State
            {
                Idle,
                Down,
                Up
            }
        }

        private class MoveStatus
        {
            // MEMBER VARIABLES &_________________________________________________________________________________________

            public State state;
            public Vector3 direction;

            // ENUM &_____________________________________________________________________________________________________

            [Flags]
            public enum State
            {
                None = 0,

                /// <summary>
                /// Separate bits combined with | and cleared with &amp;~: Input means the stick is
                /// non-zero, Fixed means the direction is locked, and Changed means UpdateDirection
                /// broke a lock.
                /// </summary>
                Input = 1 << 0,
                Fixed = 1 << 1,
                Changed = 1 << 2,
            }
        }
	}
}
