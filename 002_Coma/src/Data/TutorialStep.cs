namespace Coma.Data
{
	/// <summary>
	/// The account's tutorial step (tut_step); each step n runs the prefab Game/Logic/TutorialStep{n}.
	/// Steps 21 and up are one-off feature tutorials kept as flags in DC_TUTORIAL_INFO.
	/// </summary>
	public enum TutorialStep
	{
		None = -1,
		Prolog = 0,
		Tutorial1 = 1,
		Tutorial21 = 21,
		Tutorial22 = 22,
		Tutorial23 = 23,
		Tutorial25 = 25,
		Tutorial26 = 26,
		Tutorial27 = 27,
		Tutorial28 = 28,
		Tutorial29 = 29,
		Tutorial30 = 30,
		End = 100,
	}
}
