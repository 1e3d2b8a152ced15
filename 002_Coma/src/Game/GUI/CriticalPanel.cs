/*
 * Plays one critical-hit popup: Show picks a random offset and anchors every child widget to the
 * scene root. Update then drives panel alpha and scale from the curves, and destroys the object
 * once both curves have ended.
 */
using UnityEngine;

namespace Coma.Game.GUI
{
	public class CriticalPanel : MonoBehaviour
	{
		private HUDPanel.CriticalImage attribute;

		private float startTime;
		private float endTime;

		public void Show(HUDPanel.CriticalImage attribute)
		{
			this.attribute = attribute;

			this.startTime = Time.time;
			// The lifetime is the later of the two curves' last keys, so last keys at 0.5 and 0.8
			// give 0.8 seconds.
			this.endTime = this.attribute.alpha.keys.
				GetLast().time;
			this.endTime = Mathf.Max(endTime, this.attribute.scale.keys.
				GetLast().time);

			// Integer Random.Range excludes its upper bound, so offsets run from 0 to randomOffset
			// minus 1.
			int offsetX = Random.Range(0, (int)attribute.randomOffset.x);
			int offsetY = Random.Range(0, (int)attribute.randomOffset.y);

			for(int i = 0; i < this.transform.childCount; i++)
			{
				UIWidget widget = this.transform.GetChild(i).
					GetComponent<UIWidget>();

				widget.leftAnchor.absolute = offsetX;
				widget.rightAnchor.absolute = offsetX + widget.width;

				widget.topAnchor.absolute = widget.height / 2 + offsetY;
				widget.bottomAnchor.absolute = -widget.height / 2 + offsetY;

				widget.SetAnchor(Data.UIManager.GetSceneRoot().gameObject);
				widget.UpdateAnchors();
			}
		}

		private void Update()
		{
			float elapsedTime = Time.time - this.startTime;
			if(elapsedTime > this.endTime)
			{
				DestroyImmediate(this.gameObject);
				return;
			}

			float alpha = attribute.alpha.Evaluate(elapsedTime);
			this.GetComponent<UIPanel>().alpha = alpha;


			float scale = attribute.scale.Evaluate(elapsedTime);
			this.transform.localScale = new Vector3(scale, scale);
		}
	}
}
