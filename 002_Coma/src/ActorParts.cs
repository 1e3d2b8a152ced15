/*
 * Abstract base for parts that sit beside a Character: Awake caches the sibling Character and
 * Animator, Start turns the part on if autoActivate is set, and playing reports the flag that
 * Activate and Deactivate set.
 */
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		namespace ActorParts
		{
			public abstract class ActorParts : MonoBehaviour
			{
				protected Character		owner;						// 주인.
				protected Animator		animator;					// 애니메이터

				// 활성화 사용
				bool					activated = false;			// 활성화
				public	bool			autoActivate = false;		// 자동 활성

				public	bool			playing			{ get { return activated;		} }
				
				// 준비.
				protected virtual void Awake()
				{
					owner = GetComponent<Character>();
					animator = GetComponent<Animator>();
				}
				
			    // 시작!
				protected virtual void Start()
				{
					if (autoActivate == true)
						Activate();
				}

				// 활성화!
				public virtual void Activate()
				{
					activated = true;
				}
				
				// 비활성화!
				public virtual void Deactivate()
				{
					activated = false;
				}
			}
		}
	}
}
