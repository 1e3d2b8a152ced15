using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Coma
{
	/**
	 * @brief SoundManager.cs// sound manager class for Unity3D.
	 */
	[RequireComponent(typeof(AudioSource))]
	public class SoundManager : Singleton<SoundManager>
	{
		#region exported fields
		public SoundAttributes soundAttributes = default(SoundAttributes);
		[System.NonSerialized]
		public GameObject listener;
		#endregion

		#region interface attributes
		#endregion

		#region member fields
		List<SoundPlay> sounds;
		AudioSource bgmSource;			//	브금용 오디오 소스
		Coroutine bgmCoroutine;			//	브금 컨트롤용 코루틴
		#endregion

		#region member attributes
		#endregion

		#region public static
		public static AudioClip themeClip;
		public static float themeDelay;
		#endregion public static


		#region public methods
		//	Unity methods.
		protected override bool Awake()
		{
            if (base.Awake() == false)
			    return false;

			bgmSource = GetComponent<AudioSource>();
			// Applies saved volumes at once and again on every ApplyOption event.
			OnOptionChanged(default(Coma.Game.Event.ApplyOption));
			EventManager.Add<Coma.Game.Event.ApplyOption>(OnOptionChanged);
			return true;
		}

		private float GetOptionVolumeBGM()
		{
			return Data.SaveData.option.bgmMute ? 0.0f : Data.SaveData.option.bgmVolume;
		}

		private float GetOptionVolumeSFX()
		{
			return Data.SaveData.option.sfxMute ? 0.0f : Data.SaveData.option.sfxVolume;
		}

		private void OnOptionChanged(Game.Event.ApplyOption data)
		{
			bgmSource.volume = GetOptionVolumeBGM();
			NGUITools.soundVolume = GetOptionVolumeSFX();
		}

		/// <summary>
		/// <para> 테마음악을 플레이하도록 설정할 때 사용합니다.
		/// <para> fadeOutTime를 조절하여 크로스 페이드 연출이 가능합니다.
		/// <para> 그 외 기능은 기본적으로 PlayBGM과 같습니다.
		/// <para> 씬전환시 유지시키고자 하는 BGM인 경우 Theme로 사용합니다.
		/// </summary>
		/// <param name="clip">배경음악</param>
		/// <param name="fadeOutTime">전환에 소요될 시간. ( 0이면 즉시 교체됩니다.)</param>
		public void PlayThemeBGM(AudioClip clip, float fadeOutTime)
		{
			// Recorded statically so the theme track and its fade time outlive the scene change.
			themeClip = clip;
			themeDelay = fadeOutTime;
			PlayBGM(clip, fadeOutTime);
		}

		/// <summary>
		/// <para> BGM을 플레이하도록 설정할 때 사용합니다.
		/// <para> fadeOutTime를 조절하여 크로스 페이드 연출이 가능합니다.
		/// <para> 씬전환시 변경 또는 해제하고자 하는 BGM인 경우 이 기능을 사용합니다.
		/// </summary>
		/// <param name="clip">배경음악</param>
		/// <param name="fadeOutTime">전환에 소요될 시간. ( 0이면 즉시 교체됩니다.)</param>
		public void PlayBGM(AudioClip clip, float fadeOutTime)
		{
			// Asking for the clip already assigned does nothing, so repeated calls do not restart
			// or fade the track.
			if (bgmSource.clip == clip)
			{
				return ;
			}
			// A fade in progress is cut off and its music dropped before the new request starts.
			if (bgmCoroutine != null)
			{
				StopCoroutine(bgmCoroutine);
				bgmCoroutine = null;
				bgmSource.Stop();
				bgmSource.clip = null;
			}
			// Any nonzero time fades the current track out first; a null clip with zero time just
			// stops music.
			if (fadeOutTime != 0)
			{
				//	전환시간이 유효한 경우 페이드 아웃하며 교체
				bgmCoroutine = StartCoroutine(FadeOutBGM(clip, fadeOutTime));
			}
			else if (clip != null)
			{
				//	전환시간이 없는 경우 바로 교체하며 전환
				bgmSource.clip = clip;
				bgmSource.loop = true;
				bgmSource.volume = GetOptionVolumeBGM();
				bgmSource.Play();
			}
			else
			{
				bgmSource.Stop();
				bgmSource.clip = null;
			}
		}
		//	점차적으로 BGM의 볼륨을 낮추며 전환
		IEnumerator FadeOutBGM(AudioClip clip, float fadeOutTime)
		{
			float time = 0.0f;
			while (true)
			{
				time += RealTime.deltaTime;
				// Volume falls linearly, e.g. a 2 s fade is at half volume after 1 s; RealTime
				// keeps it running while time scale is 0.
				float fadeOut = 1.0f - (time / fadeOutTime);
				bgmSource.volume = GetOptionVolumeBGM() * fadeOut;
				if (time >= fadeOutTime)
				{
					//	지정시간 만큼 사운드 볼륨 전환 완료
					PlayBGM(clip, 0.0f);
					yield break;
				}
				yield return 0;
			}
		}

		/// <summary>
		/// 브금을 중지합니다.
		/// </summary>
		public void StopBGM()
		{
			if (bgmSource != null)
			{
				bgmSource.Stop();
				bgmSource.clip = null;
			}
		}

		//	소리의 감쇠 여부를 결정합니다.
		float ReduceSoundVolume(Vector3 position, float volume)
		{
			// A distance of 0 or less turns off distance fading and keeps the given volume.
			if (soundAttributes.reducer.distance > 0)
			{
				float magnitude = 0;
				if (listener != null)
				{
					//	지정된 리스너를 사용합니다.(MoveCamera 영역 밖일 경우.)
					position.y = listener.transform.position.y;
					magnitude = (listener.transform.position - position).magnitude;
				}
				else 
				{
					//	켐에 의해 필터링 된 카메라를 사용합니다.(MoveCamera 영역 내일 경우.)
					Camera camera = Camera.main;
					if (camera != null)
					{
						// Finds where the camera's forward ray meets the y = 0 plane and measures
						// from that point; a level camera (height 0) gives distance 0.
						float distance = Vector3.Dot(Vector3.zero - camera.transform.position, Vector3.up);
						float height = Vector3.Dot(camera.transform.forward, Vector3.up);
						if (height != 0)
						{
							Vector3 point = camera.transform.position + camera.transform.forward * (distance / height);
							position.y = 0;
							magnitude = (point - position).magnitude;
						}
					}
				}
				// Distance is scaled to 0..1 of the reducer range before the curve, e.g. 5 of 10
				// units evaluates the curve at 0.5.
				float ratio = Mathf.Clamp(magnitude / soundAttributes.reducer.distance, 0, 1);
				volume *= soundAttributes.reducer.curve.Evaluate(ratio);
			}
			return volume;
		}

		/// <summary>
		/// 2D 사운드를 플레이합니다.
		/// </summary>
		/// <param name="clip">사운드 클립</param>
		/// <param name="source">등록 사운드소스</param>
		/// <param name="volume">볼륨.</param>
		/// <param name="delay">지연시간.</param>
		public void PlaySFX(AudioClip clip, AudioSource source, float volume, float delay)
		{
			// Zero or negative volume, including one faded out by distance, plays nothing.
			if (clip == null || volume <= 0)
				return ;
			if (delay > 0)
			{
				StartCoroutine(DelaySound(clip, source, volume, delay));
			}
			else
			{
				PlaySound(clip, source, volume);
			}
		}

		/// <summary>
		/// 2D 전체 사운드를 정지시킵니다.
		/// </summary>
		public void StopAllSFX()
		{
			AudioSource[] sound = (AudioSource[])GameObject.FindObjectsOfType <AudioSource>();
			for(int i = 0; i < sound.Length; i++)
			{
				// Matches the temporary objects AudioSource.PlayClipAtPoint creates, so sounds
				// played through a given source are not stopped.
				if(sound[i].name.Equals("One shot audio"))
				{
					sound[i].Stop ();
					GameObject.DestroyImmediate (sound[i].gameObject);
				}
			}
		}

		/// <summary>
		/// 특정 지점에서 사운드를 플레이합니다.
		/// 리스너 또는 카메라 기준으로 감쇠됩니다.
		/// </summary>
		/// <param name="position">Vector3 pos.</param>
		/// <param name="clip">Sound clip.</param>
		/// <param name="source">사운드 적용할 대상.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="delay">Delay.</param>
		public void PlaySFX(Vector3 position, AudioClip clip, AudioSource source, float volume, float delay, bool ignoreDistance=false)
		{
			if(ignoreDistance)
			{
				PlaySFX(clip, source, volume, delay);
			}
			else
			{
				PlaySFX(clip, source, ReduceSoundVolume(position, volume), delay);
			}
		}

		IEnumerator DelaySound(AudioClip clip, AudioSource source, float volume, float delay)
		{
			yield return new WaitForSeconds(delay);
			PlaySound(clip, source, volume);
		}

		void PlaySound(AudioClip clip, AudioSource source, float volume)
		{
			// Mute skips the sound before it counts toward the play limit.
			if (Data.SaveData.option.sfxMute)
				return;
			volume *= Data.SaveData.option.sfxVolume; //	효과음 볼륨 적용
			SoundPlay play = null;
			// A positive count caps how many copies of one clip can play at once; each play adds a
			// limiter that Update removes after the clip's length.
			if (soundAttributes.limiter.count > 0)
			{
				if (sounds == null)
				{
					sounds = new List<SoundPlay>();
				}
				for (int i = 0; i < sounds.Count; ++i)
				{
					if (sounds[i].clip == clip)
					{
						play = sounds[i];
						break;
					}
				}
				if (play == null)
				{
					play = new SoundPlay();
					play.clip = clip;
					sounds.Add(play);
				}
				// At the cap the new play is dropped, not queued.
				if (play.limiters.Count >= soundAttributes.limiter.count)
				{
					return;
				}
				play.limiters.Add(new SoundPlay.Limiter());
			}
			if (source == null)
			{
				AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
			}
			else
			{
				source.PlayOneShot(clip, volume);
			}
		}

		/// <summary>
		/// Must be called each frame with elapsed time, or limiters never expire and capped clips
		/// stay blocked.
		/// </summary>
		public static void Update(float delta)
		{
			SoundManager manager = Singleton<SoundManager>.Instance;
			if ((manager != null) && manager.sounds != null)
			{
				for (int i = 0; i < manager.sounds.Count; ++i)
				{
					SoundPlay play = manager.sounds[i];
					if (play != null)
					{
						if ((play.clip != null) && play.limiters != null)
						{
							for (int j = 0; j < play.limiters.Count; ++j)
							{
								SoundPlay.Limiter limit = play.limiters[j];
								limit.elapsed += delta;
								if (limit.elapsed >= play.clip.length)
								{
									// Decrementing j after removal keeps the next entry from being
									// skipped.
									play.limiters.RemoveAt(j--);
								}
							}
						}
						if (play.limiters == null || play.limiters.Count == 0)
						{
							manager.sounds.RemoveAt(i--);
						}
					}
				}
			}
		}
		#endregion

		#region private methods
		#endregion
		#region types
		/// <summary>
		/// One entry per clip, removed once it has no limiters left.
		/// </summary>
		private class SoundPlay
		{
			public class Limiter
			{
				public float elapsed;
			}
			public AudioClip clip;
			public List<Limiter> limiters = new List<Limiter>();
		}
		[System.Serializable]
		public struct SoundAttributes
		{
			[System.Serializable]
			public struct Limiter
			{
				public int count;
			}
			[System.Serializable]
			public struct Reducer
			{
				public float distance;
				public AnimationCurve curve;
			}
			public Limiter limiter;
			public Reducer reducer;
		}
		#endregion
	}
}
