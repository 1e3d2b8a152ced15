/*
 * Action node that starts every field actor sharing a group id, and places each one at a matching
 * dummy position when one exists. Execute hands the inputs to the Spawn coroutine and returns at
 * once, so actors keep starting over later frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class PlayActors : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString groupID;

		[ValueInput(typeof(IValue<string>))]
		public NodeInputString dummyID;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber interval;

		private void Awake()
		{
			RegisterNodeInput(groupID);
			RegisterNodeInput(dummyID);
			RegisterNodeInput(interval);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string group = groupID.value;
			string dummy = dummyID.value;
			Number delay = interval.value;
			StartCoroutine(Spawn(group, dummy, delay));
			return true;
		}

		private IEnumerator Spawn(string groupID, string dummyID, float interval)
		{
			if (Field.instance != null && !string.IsNullOrEmpty(groupID))
			{
				FieldDummies dummies = null;

				// Dummies are looked up only when a scene mode exists and a dummy id is given;
				// otherwise actors play without a position.
				if (Field.instance.sceneManager != null && Field.instance.sceneManager.mode != null && !string.IsNullOrEmpty(dummyID))
				{
					dummies = System.Array.Find(Field.instance.sceneManager.mode.GetComponents<FieldDummies>(), delegate (FieldDummies e)
					{
						return e.id == dummyID;
					});
				}

				List<Actor> actors = Field.instance.actors.FindAll(delegate (Actor e)
				{
					return e.fieldInfo.groupID == groupID;
				});

				for (int i = 0; i < actors.Count; ++i)
				{
					Character character = actors[i] as Character;

					if (character != null)
					{
						// groupIndex picks the actor's element, and an index past the end of the
						// dummy array falls back to the plain Play.
						FieldDummies.Element dummy = dummies != null && character.fieldInfo.groupIndex < dummies.elements.Length ? dummies.elements[character.fieldInfo.groupIndex] : null;

						if (dummy != null)
							character.Play(dummy.position);
						else
							character.Play();

						// The wait follows only characters that were started; an interval of zero
						// or less starts them all in one frame.
						if (interval > 0f)
							yield return new WaitForSeconds(interval);
					}
				}
			}

			yield break;
		}
	}
}
