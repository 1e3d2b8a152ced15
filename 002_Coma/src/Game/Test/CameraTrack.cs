/*
 * Computes a camera pose that follows weighted targets without moving the camera itself; callers
 * read position and rotation. Evaluate sets the final position to the camera's current position
 * plus the weighted average of target positions. Update eases the current position toward that
 * result and then lets each queued action, such as a shake, offset only the view pose.
 * CameraTarget snapshots an object's position for Evaluate. CameraBlend advances a track while
 * tracking a 0-to-1 progress over a set time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Coma.Game.Test
{
	public class CameraTrack
	{
		private List<CameraTarget> targets = new List<CameraTarget>();
		
		private Camera camera = null;
		/// <summary>
		/// Sum of all target weights, used to normalise each target's share in Evaluate.
		/// </summary>
		private float  weights = 0.0f;

		/// <summary>
		/// Fraction of the remaining gap closed per frame at about 60 frames per second; Update
		/// applies a cap to it.
		/// </summary>
		private float trackRate = 0.15f;
	
		private List<CameraAction> actions = null;

        /// <summary>
        /// Only the first SetTarget call with a non-null object snaps the pose; later calls ease
        /// toward the new target.
        /// </summary>
        private bool firstTarget = true;

		// FINAL PARAMETERS &_______________________________________________________________________________________

		private Vector3    finalPosition;
		private Quaternion finalRotation;

		// CURRENT PARAMETERS &_____________________________________________________________________________________

		private Vector3    currentPosition;
		private Quaternion currentRotation;

		// VIEW PARAMETERS &________________________________________________________________________________________

		private Vector3    viewPosition;
		private Quaternion viewRotation;

		// CONSTRUCTORS &___________________________________________________________________________________________

		public CameraTrack(Camera camera)
		{
			this.camera = camera;
            
			// Without a camera, the track starts at the origin with no rotation.
			finalPosition   = (camera != null) ? camera.transform.position : Vector3.zero;
			finalRotation   = (camera != null) ? camera.transform.rotation : Quaternion.identity;

			currentPosition = finalPosition;
			currentRotation = finalRotation;

			viewPosition   = finalPosition;
			viewRotation   = finalRotation;
		}

		public Vector3 position
		{
			get { return viewPosition; }
		}

		public Quaternion rotation
		{
			get { return viewRotation; }
		}

		private void Reset()
		{
			targets.Clear();
			
			this.weights = 0.0f;

			actions.Clear();
		}

		public void SetTarget(GameObject target, float weight)
		{
			// Replaces every target, so weights becomes exactly this weight.
			targets.Clear();
			targets.Add(new CameraTarget() {go = target, weight = weight});

			this.weights = weight;

			if(firstTarget && target != null)
			{
                firstTarget = false;
				
                // The target position is added to the starting camera position and all three poses
                // are set to it, so the first target causes no easing.
                finalPosition += target.transform.position;
                
                currentPosition = finalPosition;
                currentRotation = finalRotation;

                viewPosition = finalPosition;
                viewRotation = finalRotation;
			}
		}

		public void AddTarget(GameObject target, float weight)
		{
			targets.Add(new CameraTarget() {go = target, weight = weight});

			this.weights += weight;
		}

		public void RemoveTarget(GameObject target)
		{
			// Removes only the first entry for that object and subtracts its weight; an unknown
			// object changes nothing.
			CameraTarget t = targets.Find(e => e.go == target);
			if(t != null)
			{
				targets.Remove(t);

				this.weights -= t.weight;
			}
		}

		public void AddAction(CameraAction action)
		{
			if(this.actions == null)
			{
				this.actions = new List<CameraAction>();
			}

			this.actions.Add(action);
		}

		private void Evaluate()
		{
			// With a total weight of zero or less, the previous final pose is kept.
			if(this.weights > 0.0f)
			{
				finalPosition = this.camera.transform.position;
				finalRotation = this.camera.transform.rotation;

				for (int i = 0; i < this.targets.Count; i++) 
				{
					var target = this.targets[i];
					if(target != null)
					{
						target.Update();

						// Camera at (0,10,0), target A at (2,0,0) with weight 1 and target B at
						// (4,0,0) with weight 3 give a total of 4 and a final position of
						// (0,10,0)+(0.5,0,0)+(3,0,0) = (3.5,10,0).
						finalPosition += target.position * (target.weight / this.weights);
					}
				}
			}
		}

		public void Update(float delta)
		{
			Evaluate();

			// The blend factor scales with delta but is capped: delta 0.016 gives 0.15, while
			// delta 0.033 would give about 0.31 and is capped at 0.18.
			currentPosition += (finalPosition - currentPosition) * Mathf.Min(trackRate / 0.016f * delta, trackRate * 1.2f);
		    // Rotation is not eased and takes the evaluated rotation at once.
		    currentRotation = finalRotation;

			viewPosition    = currentPosition;
			viewRotation    = currentRotation;

			if(this.actions != null)
			{
				for (int i = 0; i < actions.Count; i++) 
				{
					var action = this.actions[i];

					// Actions write only into the view pose, so currentPosition stays free of
					// shake offsets and they never build up in tracking.
					if(action.Update(delta, this.camera, ref viewPosition, ref viewRotation)) // 모션이 완료되면
					{
						// Decrementing i keeps the following action from being skipped after a
						// removal.
						actions.RemoveAt(i--);
					}
				}

				if(actions.Count == 0) // 모션이 모두 완료되면
				{
					actions = null;
				}
			}
		}

		public void UpdateImmediately()
		{
            Evaluate();

			// Snaps every pose to the evaluated target without easing and without running actions.
			currentPosition = finalPosition;
            currentRotation = finalRotation;

            viewPosition = finalPosition;
            viewRotation = finalRotation;
        }
    }


    public class CameraTarget
    {
        // MEMBER VARIABLES &_______________________________________________________________________________________

        public GameObject go;
        public Vector3    position;

		public float weight = 1.0f;

		public void Update()
		{
			if(this.go != null)
			{
				// Position refreshes only while the object exists, so a destroyed target keeps its
				// last position.
				this.position = go.transform.position;
			}
		}
	}


	public abstract class CameraAction
	{
        // PROPERTIES &_____________________________________________________________________________________________

		public abstract bool      complete { get; }

        // MEMBER METHODS &_________________________________________________________________________________________

		public abstract bool Update(float delta, Camera camera, ref Vector3 position, ref Quaternion rotation);
	}


	public class CameraShakeAction0 : CameraAction
	{
		private float   duration;
		private Vector3 magnitude;
		
		private float elapsed = 0.0f;

		public CameraShakeAction0(float duration, Vector3 magnitude)
		{
			this.duration = duration;
			this.magnitude = magnitude;
		}

        // PROPERTIES &_____________________________________________________________________________________________

		public override bool complete
		{
			get { return (elapsed >= duration); }
		}

		public override bool Update (float delta, Camera camera, ref Vector3 position, ref Quaternion rotation)
		{
			elapsed += delta;

			float unit = elapsed / duration;
			// The rate stays at 1 for the first half of the duration and then falls linearly to 0:
			// with duration 1, elapsed 0.75 gives unit 0.75 and rate 0.5.
			float rate = 1.0f - Mathf.Clamp(2.0f * unit - 1.0f, 0.0f, 1.0f);

			// A zero delta, as on a paused frame, adds no offset.
			if(delta > 0)
			{
				// Each axis gets a random offset along the camera's right, up or forward
				// direction, within plus or minus the matching magnitude component.
				position +=  camera.transform.right   * UnityEngine.Random.Range(-magnitude.x, magnitude.x) * rate +
							 camera.transform.up      * UnityEngine.Random.Range(-magnitude.y, magnitude.y) * rate +
							 camera.transform.forward * UnityEngine.Random.Range(-magnitude.z, magnitude.z) * rate;
			}

			return this.complete;
		}
	}


	public class CameraBlend
	{
		public CameraTrack track;
	
		public float time;

		private float playing;
		
		public float unit
		{
			// A time of zero counts as finished at once; otherwise progress is playing divided by
			// time, clamped to 0..1.
			get { return (time == 0.0f) ? 1.0f : Mathf.Clamp(playing / time, 0.0f, 1.0f); }
		}

		public bool complete
		{
			get { return (unit == 1.0f); }
		}

		public void Update(float delta)
		{
			if(this.track != null)
			{
				this.track.Update(delta);
			}

			// playing is capped at time, so unit reaches exactly 1 and complete becomes true.
			this.playing = Mathf.Min(this.playing + delta, time);
		}
	}
}
