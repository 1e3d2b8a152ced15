namespace Coma.Game
{	
	//! The ActorAttackStock class
	/// 
	public class ActorAttackStock : ActorStock<ActorAttackOrder>
	{

	}
}
