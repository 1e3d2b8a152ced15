/*
 * Base for ammo add-on components: Awake caches the sibling Ammo, and Start copies its owner and
 * target, as Characters, for subclasses.
 */
using UnityEngine;

namespace Coma
{
    /**
     * \brief 총알의 부분 기능.
     */
    namespace Game
	{
		public class AmmoParts : MonoBehaviour
		{
			protected Ammo		ammo;


			protected Character	owner;
			protected Character	target;
		
			protected virtual void Awake()
			{
				ammo = GetComponent<Ammo>();
			}
			
			protected virtual void Start()
			{
				owner = (ammo != null ? ammo.owner : null) as Character;
				target = (ammo != null ? ammo.target : null) as Character;
			}
		}
	}
}
