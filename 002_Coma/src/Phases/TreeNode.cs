/*
 * Empty MonoBehaviour base for every phase, switch-target and action tree node.
 */
using System;
using UnityEngine;


namespace Coma.Phases
{
	[Serializable]
	public abstract class TreeNode : MonoBehaviour
	{
	}
}
