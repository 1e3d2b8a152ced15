/*
 * Stationary character base for defense structures. Awake clones the debris prefab as a hidden
 * child and caches an optional LineRenderer. Play turns off navigation and updates the minimap.
 * Each Update draws the line from the tower to its current target. Entering the dead end state
 * swaps the body for the debris, plays the explosion effect and refreshes the minimap. Hits can
 * broadcast a TowerHit help request.
 */
using System;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		[SelectionBase]
		public class Tower : Character
		{
			public	enum	Type
			{
				Defense,			// 수비
				Tower,				// 타워
				Inhibitor,			// 억제기
				Nexus,				// 넥서스
			}
			
			[Serializable]
			public class TowerAttributes
			{
				public	Type				type;						// 타워 타입 (디펜스, 타워, 억제기, 넥서스)
				public	GameObject			debris;						// 파괴 이펙트.
				public	string				explosionEffect;			// 파괴 이펙트.
				public	bool				helpRequestOnHit = true;	// 히트 시 도움요청?
			}
		
			public	TowerAttributes		towerAttributes;		// 타워 속성.
			
			GameObject			debris;							// 파괴 시 오브젝트.
			LineRenderer		lineRenderer;					// 라인 렌더러
		
			protected override void Awake()
			{
				base.Awake();

				// towerAttributes.debris must be assigned. The clone waits under the tower, at its
				// origin, until the dead state shows it.
				debris = UnityEngine.Object.Instantiate(towerAttributes.debris) as GameObject;
				debris.name = "debris";
				debris.transform.parent = transform;
				debris.transform.localPosition = Vector3.zero;
				debris.transform.localRotation = Quaternion.identity;
				debris.SetActive(false);

				lineRenderer = GetComponent<LineRenderer>();
			}

			public override void Play()
			{
				// 제자리에서 회전하는 순찰 기능을 끈다.
				nav.enabled = false;
				
				base.Play();
				EventManager.Send(new Event.UpdateMinimap(this));
			}

			protected override void OnHit(Actor sender)
			{
				base.OnHit(sender);

				// 원격 구조 신호!
				if (towerAttributes.helpRequestOnHit == true)
					EventManager.Send(new Event.TowerHit((sender as Character), this));
			}

			protected override void Update()
			{
				base.Update();
				// A dead tower stops redrawing; entering the dead state has already hidden the
				// line.
				if (alive == false)
					return;

				if (lineRenderer)
				{
					if (target == null)
					{
						lineRenderer.enabled = false;
					}
					else
					{
						lineRenderer.enabled = true;
						// The line starts at full height above the tower and ends at half that
						// height above the target; a height of 4 gives 4 and 2 units.
						lineRenderer.SetPosition(0, transform.position + Vector3.up * height);
						// 타겟의 몸통을 가리키도록!
						lineRenderer.SetPosition(1, target.transform.position + Vector3.up * height * 0.5f);
					}
				}
			}
		
			// 종료 상태(파괴) 업데이트
			protected override void UpdateEndDeadState(FsmStatus status)
			{
				base.UpdateEndDeadState(status);
				switch (status.condition)
				{
				case FsmCondition.Enter:
					if (debris != null)
					{
						debris.SetActive(true);
					}
					if (body != null)
					{
						body.SetActive(false);
					}
					if (lineRenderer != null)
						lineRenderer.enabled = false;
					
					PlayEffect(towerAttributes.explosionEffect);
					
					EventManager.Send(new Event.UpdateMinimap(this));
					break;
				}
			}
		}
	}
}
