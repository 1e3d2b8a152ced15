/*
 * Action node that opens or closes the core splash through events. Opening looks up the player's
 * first three masters and passes their names, lowercased with "Master.Name." removed. It pads
 * missing or unknown masters with empty strings, so exactly three names are always sent.
 */
using Coma.Data;
using Coma.Game.Event;
using System.Collections.Generic;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("UI")]
	public class PlayCoreSplash : Action
	{
		public enum Sequence
		{
			Open,
			Close,
		}

		public CoreSplash.Type type;
		public Sequence sequence;

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			if (sequence == Sequence.Open)
			{
				List<GameManager.Master> masters = Singleton<GameManager>.Instance.GetMyMasters();
				List<string> names = new List<string>();

				for (int i = 0; i < 3; i++)
				{
					if (i < masters.Count)
					{
						Data.Master master = Data.Master.Find(delegate (Data.Master e)
						{
							return e.ID == masters[i].master_sid;
						});

						if (master != null)
						{
							// A name such as "Master.Name.Foo" becomes "foo".
							names.Add(master.name.Replace("Master.Name.", string.Empty).ToLower());
							continue;
						}
					}

					names.Add(string.Empty);
				}

				EventManager.Send(new OpenCoreSplash(type, names[0], names[1], names[2]));
			}
			else
			{
				EventManager.Send<CloseCoreSplash>(new CloseCoreSplash());
			}

			return true;
		}
	}
}
