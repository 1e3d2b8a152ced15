/*
 * A Character subclass that adds only a public parameterless constructor.
 */
namespace Coma.Game {
	public class HittableObject : Character {
		public HittableObject () { }
	}
}
