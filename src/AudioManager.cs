/*
 * Keeps keyed registries of clips and sound infos, a fixed pool of reusable TAudioSource objects,
 * and one looping 2D source per TSas whose volume and stereo pan follow nearby
 * BCMEffectAudioStatic emitters. A play request flows from PlayTSfxInfo through a random clip
 * pick, then a short per-clip spacer that blocks repeats, then an optional distance spacer that
 * merges or defers near-simultaneous copies, and finally the first free pool source, configured by
 * PlayTAudioClipOnTAudioSource. The Load methods must run before Init, and UpdateAudioManager must
 * run every frame to recycle sources and replay deferred sounds. Volume setters store into
 * Settings and reapply through ResetAllVolumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public partial class AudioManager : MonoBehaviour
{
	[SerializeField]
	private TAudioClip TAUdioClipBackGroundMusic;
	[SerializeField]
	private GameObject mAudioSourcePrefab;
	/// <summary>
	/// Size of the pool built in Init; when every pooled source is busy, PlayTAudioClip returns
	/// null and the sound is dropped.
	/// </summary>
	[SerializeField]
	private int maxAudioSources = 55;
	/// <summary>
	/// GetAMG routes SINGLE_EFFECT cues to amgSingleEffects and every other AMG value to this
	/// group.
	/// </summary>
	[SerializeField]
	private AudioMixerGroup amgNull;
	[SerializeField]
	private AudioMixerGroup amgComponents;
	[SerializeField]
	private AudioMixerGroup amgSingleEffects;
	/// <summary>
	/// Registries keyed by each item's Key; the Load methods use Dictionary.Add, so loading a
	/// duplicate key throws ArgumentException.
	/// </summary>
	public static Dictionary<string, TAudioClip> TAudioClips = new Dictionary<string, TAudioClip>();
	public static Dictionary<string, TSfxInfo> TSfxInfos = new Dictionary<string, TSfxInfo>();
	public static Dictionary<string, TBgmInfo> TBgmInfos = new Dictionary<string, TBgmInfo>();
	/// <summary>
	/// Records lasting 0.05 seconds that keep the same global clip from starting again; see
	/// CheckIfAudioClipSpacerIsActive.
	/// </summary>
	private static List<AudioManager.AudioClipSpacer> audioClipSpacers = new List<AudioManager.AudioClipSpacer>();
	/// <summary>
	/// Positional plays deferred by CheckTAudioSpacers and replayed later by UpdateTAudioSpacers.
	/// </summary>
	private static List<AudioManager.TAudioSpacer> tAudioSpacers = new List<AudioManager.TAudioSpacer>();
	/// <summary>
	/// Curve applied to the distance level of static ambient emitters in UpdateTSAS.
	/// </summary>
	[SerializeField]
	private AnimationCurve tSasAC;
	/// <summary>
	/// Pool created in Init; it is the only list PlayTAudioClip draws from and the only one
	/// UpdateAudioManager recycles.
	/// </summary>
	private static List<TAudioSource> tAudioSources = new List<TAudioSource>();
	/// <summary>
	/// Sources added through RegisterTAudioSource; they are paused and cleared along with the pool
	/// but are never recycled or re-volumed here.
	/// </summary>
	private static List<TAudioSource> tAudioSourcesR = new List<TAudioSource>();
	/// <summary>
	/// Sources made by CreateStaticTAudioSource; these are likewise only cleared and paused.
	/// </summary>
	private static List<TAudioSource> tAudioSourcesS = new List<TAudioSource>();
	public static TAudioSource TAudioSourceBackGround;
	public static TAudioSource TAudioSourceAmbient0;
	public static TAudioSource TAudioSourceAmbient1;
	public static TAudioSource TAudioSourceIngameMusic0;
	public static TAudioSource TAudioSourceIngameMusic1;
	private static List<TSas> tSass = new List<TSas>();
	/// <summary>
	/// Seconds. A pooled source started within this window counts as a concurrent copy in
	/// CheckTAudioSpacers, and a deferred spacer waits this long before it replays.
	/// </summary>
	public static float TAUDIOSPACER_LIMIT = 0.075f;
	/// <summary>
	/// Compared with a difference of squared camera distances, so it is in squared world units.
	/// </summary>
	public static float TAUDIOSPACER_TRESHOLD = 10.5f;
	/// <summary>
	/// True only while UpdateTAudioSpacers replays a deferred sound, so a replay that is rejected
	/// again is dropped instead of being queued once more.
	/// </summary>
	private static bool IS_TAUDIOSPACER_MODE = false;
	public static AudioManager.AMG GetAMGTypeOfKey(string key)
	{
		AudioManager.AMG result;
		try
		{
			// Matches the key case-insensitively to an AMG name, e.g. "single_effect" gives
			// SINGLE_EFFECT; an unknown or null key throws inside the try and falls back to NULL.
			result = (AudioManager.AMG)Enum.Parse(typeof(AudioManager.AMG), key.ToUpperInvariant());
		}
		catch
		{
			result = AudioManager.AMG.NULL;
		}
		return result;
	}
	private static AudioMixerGroup GetAMG(AudioManager.AMG amg)
	{
		AudioMixerGroup result;
		// Reads the serialized groups through MainManager.AudioManager, so that instance must be
		// assigned.
		if (amg == AudioManager.AMG.SINGLE_EFFECT)
		{
			result = MainManager.AudioManager.amgSingleEffects;
		}
		else
		{
			result = MainManager.AudioManager.amgNull;
		}
		return result;
	}
	public static List<TBgmInfo> GetTBgmInfosIndexSorted()
	{
		List<TBgmInfo> sortedInfos = new List<TBgmInfo>();
		using (Dictionary<string, TBgmInfo>.Enumerator enumerator = AudioManager.TBgmInfos.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, TBgmInfo> keyValuePair = enumerator.Current;
				sortedInfos.Add(keyValuePair.Value);
			}
		}
		// List.Sort is not stable, so infos that share an Index may come out in any order; the
		// dictionary itself is left untouched.
		sortedInfos.Sort((TBgmInfo x, TBgmInfo y) => x.Index.CompareTo(y.Index));
		return sortedInfos;
	}
	public static void LoadTAudioClip(TAudioClip t)
	{
		AudioManager.TAudioClips.Add(t.Key, t);
	}
	public static void LoadTSfxInfo(TSfxInfo t)
	{
		AudioManager.TSfxInfos.Add(t.Key, t);
	}
	public static void LoadTBgmInfo(TBgmInfo t)
	{
		AudioManager.TBgmInfos.Add(t.Key, t);
	}
	public static void LoadTSas(TSas t)
	{
		AudioManager.tSass.Add(t);
	}
	public static TAudioClip GetTAudioClipByKey(string key)
	{
		TAudioClip result;
		// Returns null for a missing key instead of throwing as the indexer would.
		if (AudioManager.TAudioClips.ContainsKey(key))
		{
			result = AudioManager.TAudioClips[key];
		}
		else
		{
			result = null;
		}
		return result;
	}
	public void Init()
	{
		// Each pool source gets its list position as its ID, so IDs run from 0 to maxAudioSources
		// - 1.
		for (int i = 0; i < this.maxAudioSources; i++)
		{
			GameObject sourceObject = UnityEngine.Object.Instantiate<GameObject>(this.mAudioSourcePrefab, Vector3.zero, Quaternion.identity, base.transform);
			sourceObject.GetComponent<TAudioSource>().ID = i;
			AudioManager.tAudioSources.Add(sourceObject.GetComponent<TAudioSource>());
		}
		// The background source stays outside the pool, so PlayTAudioClip never hands it to an
		// effect.
		AudioManager.TAudioSourceBackGround = UnityEngine.Object.Instantiate<GameObject>(this.mAudioSourcePrefab, Vector3.zero, Quaternion.identity, base.transform).GetComponent<TAudioSource>();
		AudioManager.TAudioSourceBackGround.AudioSource.loop = true;
		// Only TSas already loaded get a source here, so LoadTSas must come before Init; each TSas
		// needs a TAudioClip and starts as a silent 2D loop whose volume UpdateTSAS sets later.
		using (List<TSas>.Enumerator enumerator = AudioManager.tSass.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TSas tSas = enumerator.Current;
				TAudioSource sasSource = UnityEngine.Object.Instantiate<GameObject>(this.mAudioSourcePrefab, Vector3.zero, Quaternion.identity, base.transform).GetComponent<TAudioSource>();
				sasSource.name = "TSAS_" + tSas.Key;
				tSas.TAudioSource = sasSource;
				tSas.TAudioSource.TAudioClip = tSas.TAudioClip;
				tSas.TAudioSource.AudioSource.clip = tSas.TAudioClip.AudioClip;
				tSas.TAudioSource.AudioSource.loop = true;
				tSas.TAudioSource.AudioSource.spatialBlend = 0f;
				tSas.TAudioSource.AudioSource.volume = 0f;
			}
		}
	}
	public TAudioSource CreateStaticTAudioSource(string name)
	{
		GameObject sourceObject = UnityEngine.Object.Instantiate<GameObject>(this.mAudioSourcePrefab, Vector3.zero, Quaternion.identity, base.transform);
		sourceObject.gameObject.name = "TAudioSourceFix" + name;
		TAudioSource tAudioSource = sourceObject.GetComponent<TAudioSource>();
		// Static sources are outside the pool: ClearAll and SetAllSpeeds reach them, but they are
		// never recycled.
		AudioManager.tAudioSourcesS.Add(tAudioSource);
		return tAudioSource;
	}
	public static void StartBGMusicMainMenu()
	{
		AudioManager.SetBackGroundMusic("aui_ui_mainmenu_music00");
	}
	private static void SetBackGroundMusic(string key)
	{
		// Throws if the key is missing and expects at least one clip, of which it always uses the
		// first.
		TSfxInfo tsfxInfo = AudioManager.TSfxInfos[key];
		// This call sets loop from the info's IsLoop, which replaces the loop flag Init set, and
		// it scales volume by the effect setting.
		AudioManager.PlayTAudioClipOnTAudioSource(AudioManager.TAudioSourceBackGround, tsfxInfo.PSIAudioInfo.TAudioClips[0], tsfxInfo.PSIAudioInfo, Vector3.zero, 0f);
		AudioManager.TAudioSourceBackGround.Play();
		// Rescales by the music setting instead, e.g. an info volume of 0.8 with master 1 and
		// music 0.5 gives 0.4.
		AudioManager.TAudioSourceBackGround.AudioSource.volume = AudioManager.TAudioSourceBackGround.PSIAudioInfo.Volume * AudioManager.GetMusicVolume();
	}
	public static void RegisterTAudioSource(TAudioSource t)
	{
		Log.Writeln(Log.INFO, "REGISTER R AUDIO SOURCE");
		AudioManager.tAudioSourcesR.Add(t);
	}
	public static void UnRegisterTAudioSource(TAudioSource t)
	{
		// Removing a source that was never registered does nothing.
		AudioManager.tAudioSourcesR.Remove(t);
	}
	public static void ClearAll()
	{
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSources.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Clear();
			}
		}
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSourcesR.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Clear();
			}
		}
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSourcesS.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Clear();
			}
		}
		// Only the registered list is emptied; pool and static sources stay for reuse.
		AudioManager.tAudioSourcesR.Clear();
		using (List<TSas>.Enumerator enumerator = AudioManager.tSass.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Clear();
			}
		}
		// Pending deferred plays are dropped, while audioClipSpacers are left to expire on their
		// own.
		AudioManager.tAudioSpacers.Clear();
	}
	public static void DestroyConstantMAudioSource(TAudioSource tAudioSource)
	{
		UnityEngine.Object.Destroy(tAudioSource.gameObject);
	}
	public static void SetAllSpeeds(float speed, bool isStopPlayChange)
	{
		// Nothing happens unless the caller marks this as a stop/play change; after that, a speed
		// of exactly 0 pauses and any other speed resumes.
		if (!isStopPlayChange)
		{
			return;
		}
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSources.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TAudioSource current = enumerator.Current;
				// Free slots and sources that ignore game speed are skipped.
				if (!current.IsFinished() && current.IsReactingToSpeed)
				{
					if (speed == 0f)
					{
						current.Pause();
					}
					else
					{
						current.Play();
					}
				}
			}
		}
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSourcesR.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TAudioSource current = enumerator.Current;
				// Registered and static sources also skip any that were explicitly stopped, so a
				// resume does not undo Stop.
				if (!current.IsFinished() && current.IsReactingToSpeed && !current.IsStopped)
				{
					if (speed == 0f)
					{
						current.Pause();
					}
					else
					{
						current.Play();
					}
				}
			}
		}
		using (List<TAudioSource>.Enumerator enumerator = AudioManager.tAudioSourcesS.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TAudioSource current = enumerator.Current;
				if (!current.IsFinished() && current.IsReactingToSpeed && !current.IsStopped)
				{
					if (speed == 0f)
					{
						current.Pause();
					}
					else
					{
						current.Play();
					}
				}
			}
		}
		// Ambient TSas sources are toggled without any checks.
		using (List<TSas>.Enumerator enumerator = AudioManager.tSass.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TSas current = enumerator.Current;
				if (speed == 0f)
				{
					current.TAudioSource.Pause();
				}
				else
				{
					current.TAudioSource.Play();
				}
			}
		}
	}
	public static void UpdateAudioManager()
	{
		for (int i = 0; i < AudioManager.audioClipSpacers.Count; i++)
		{
			AudioManager.AudioClipSpacer value = AudioManager.audioClipSpacers[i];
			// Counts each spacer down by the frame time; at 30 fps, 0.05 becomes about 0.017 and
			// then drops below zero, so a spacer lasts two frames.
			if ((value.DeadTime = value.DeadTime - Time.deltaTime) < 0f)
			{
				// Stepping i back keeps the loop on the element that moved into the removed slot.
				AudioManager.audioClipSpacers.RemoveAt(i--);
			}
		}
		foreach (TAudioSource tAudioSource in AudioManager.tAudioSources)
		{
			// The update clears IsInUse once playback ends, which frees the slot for
			// PlayTAudioClip.
			tAudioSource.UpdateTAudioSource();
			if (tAudioSource.IsFinished())
			{
				tAudioSource.Clear();
			}
		}
		AudioManager.UpdateTSAS();
		AudioManager.UpdateTAudioSpacers();
	}
	public static void UpdateTSAS()
	{
		foreach (TSas tSas in AudioManager.tSass)
		{
			// For each ambient sound, the loudest in-range emitter sets the level, and each side
			// weight takes the strongest level-weighted value across all emitters.
			float maxLevel = 0f;
			float maxRightWeight = 0f;
			float maxLeftWeight = 0f;
			foreach (BCMEffectAudioStatic bcmeffectAudioStatic in tSas.BCMs)
			{
				if (bcmeffectAudioStatic.IsInUse)
				{
					// Squared distances avoid a square root for emitters beyond Range.y, and those
					// emitters are ignored.
					float sqrRange = bcmeffectAudioStatic.Range.y * bcmeffectAudioStatic.Range.y;
					float sqrDistance = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - bcmeffectAudioStatic.transform.position);
					if (sqrDistance <= sqrRange)
					{
						float distance = Mathf.Sqrt(sqrDistance);
						// The level is 1 minus Map0To1 of the distance over Range, reshaped by the
						// tSasAC curve; a level of zero is skipped.
						float level = 1f - MathFunctions.Map0To1(distance, bcmeffectAudioStatic.Range);
						level = MainManager.AudioManager.tSasAC.Evaluate(level);
						if (level != 0f)
						{
							if (level > maxLevel)
							{
								maxLevel = level;
							}
							Vector3 right = MainManager.MainCamera.transform.right;
							Vector3 left = -right;
							Vector3 normalized = (bcmeffectAudioStatic.transform.position - MainManager.MainCamera.transform.position).normalized;
							// For an emitter straight ahead both dots are 0 and both weights are
							// 1; for one exactly to the right, rightDot is 1, so rightWeight is 0
							// and leftWeight is 1, before MapVectorBy reshapes them.
							float rightDot = Vector3.Dot(right, normalized);
							float leftDot = Vector3.Dot(left, normalized);
							float rightWeight = (rightDot >= 0f) ? (1f - rightDot) : 1f;
							float leftWeight = (leftDot >= 0f) ? (1f - leftDot) : 1f;
							rightWeight = MathFunctions.MapVectorBy(new Vector2(0.35f, 1f).normalized, rightWeight);
							leftWeight = MathFunctions.MapVectorBy(new Vector2(0.35f, 1f).normalized, leftWeight);
							if (rightWeight * level > maxRightWeight)
							{
								maxRightWeight = rightWeight * level;
							}
							if (leftWeight * level > maxLeftWeight)
							{
								maxLeftWeight = leftWeight * level;
							}
						}
					}
				}
			}
			if (maxLevel != 0f)
			{
				// Dividing by the top level puts the weights relative to the loudest emitter, and
				// clamping keeps them within 0 to 1.
				maxRightWeight /= maxLevel;
				maxLeftWeight /= maxLevel;
				maxRightWeight = Mathf.Clamp01(maxRightWeight);
				maxLeftWeight = Mathf.Clamp01(maxLeftWeight);
				// Equal weights leave the pan at 0; otherwise the weaker side sets the pan,
				// clamped to ±0.92 so the sound never pans fully to one side.
				float panStereo = 0f;
				if (maxRightWeight > maxLeftWeight)
				{
					panStereo = -(1f - maxLeftWeight);
				}
				else if (maxLeftWeight > maxRightWeight)
				{
					panStereo = 1f - maxRightWeight;
				}
				panStereo = Mathf.Clamp(panStereo, -0.92f, 0.92f);
				// TSas sources are 2D, so this pan is their only directional cue; when nothing is
				// in range, the previous pan is kept.
				tSas.TAudioSource.AudioSource.panStereo = panStereo;
			}
			// Runs even when nothing is in range, so with maxLevel = 0 the source is silenced.
			tSas.TAudioSource.AudioSource.volume = maxLevel * tSas.Volume * AudioManager.GetEffectVolume();
		}
	}
	public static void AddTSAS(BCMEffectAudioStatic bcm)
	{
		foreach (TSas tSas in AudioManager.tSass)
		{
			// The emitter joins every TSas whose Key matches; an unmatched key is ignored, and
			// adding the same emitter twice lists it twice.
			if (tSas.Key == bcm.Key)
			{
				tSas.BCMs.Add(bcm);
			}
		}
	}
	public static void RemoveTSAS(BCMEffectAudioStatic bcm)
	{
		foreach (TSas tSas in AudioManager.tSass)
		{
			if (tSas.Key == bcm.Key)
			{
				// List.Remove drops one occurrence per matching TSas.
				tSas.BCMs.Remove(bcm);
			}
		}
	}
	private static bool CheckIfAudioClipSpacerIsActive(TAudioClip audioClip, bool isGlobal, Vector3 position)
	{
		bool isActive = false;
		foreach (AudioManager.AudioClipSpacer audioClipSpacer in AudioManager.audioClipSpacers)
		{
			// Only global requests can be blocked: a live global spacer for the same clip makes
			// this return true.
			if (isGlobal)
			{
				if (audioClipSpacer.AudioClip == audioClip && audioClipSpacer.IsGlobal)
				{
					isActive = true;
					break;
				}
			}
		}
		// Every call that is not blocked records a new spacer, positional ones included, even if
		// playback later fails; e.g. a global click repeated within 0.05 seconds is suppressed.
		if (!isActive)
		{
			AudioManager.audioClipSpacers.Add(new AudioManager.AudioClipSpacer(audioClip, isGlobal, position));
		}
		return isActive;
	}
	public static void PlayTSfxInfoWithOutRandom(string key, Vector3 position)
	{
		if (!AudioManager.TSfxInfos.ContainsKey(key))
		{
			return;
		}
		TSfxInfo tsfxInfo = AudioManager.TSfxInfos[key];
		// Always uses the first clip, so the info must hold at least one, and no avoid-multiply
		// check is made.
		AudioManager.PlayTAudioClipAt(tsfxInfo.PSIAudioInfo.TAudioClips[0], tsfxInfo.PSIAudioInfo, position, false);
	}
	public static void PlayTSfxInfo(string key, Vector3 position)
	{
		// A null or unknown key, or an info without clips, is ignored silently.
		if (key == null || !AudioManager.TSfxInfos.ContainsKey(key) || AudioManager.TSfxInfos[key].PSIAudioInfo.TAudioClips.Count == 0)
		{
			return;
		}
		TSfxInfo tsfxInfo = AudioManager.TSfxInfos[key];
		AudioManager.PlayRandomTAudioClipAt(tsfxInfo.PSIAudioInfo, position, false);
	}
	/// <summary>
	/// The overload without a position plays the cue globally (UI sounds); the same keys are ignored.
	/// </summary>
	public static void PlayTSfxInfo(string key)
	{
		if (key == null || !AudioManager.TSfxInfos.ContainsKey(key) || AudioManager.TSfxInfos[key].PSIAudioInfo.TAudioClips.Count == 0)
		{
			return;
		}
		AudioManager.PlayRandomTAudioClipGlobal(AudioManager.TSfxInfos[key].PSIAudioInfo);
	}
	public static TAudioSource PlayRandomTAudioClipAt(PSIAudioInfo psi, Vector3 position, bool isTryAvoidMultiply = false)
	{
		TAudioSource result;
		if (psi.TAudioClips.Count == 0)
		{
			result = null;
		}
		else
		{
			TAudioClip tAudioClip = null;
			// A single clip is taken directly; more than one goes through TRandom.
			if (psi.TAudioClips.Count == 1)
			{
				tAudioClip = psi.TAudioClips[0];
			}
			else if (psi.TAudioClips.Count > 1)
			{
				tAudioClip = TRandom.GetRandomValueOfList<TAudioClip>(psi.TAudioClips);
			}
			// Returns null whenever nothing ends up playing.
			result = AudioManager.PlayTAudioClipAt(tAudioClip, psi, position, isTryAvoidMultiply);
		}
		return result;
	}
	public static TAudioSource PlayTAudioClipAt(TAudioClip tAudioClip, PSIAudioInfo psi, Vector3 position, bool isTryAvoidMultiply = false)
	{
		TAudioSource result;
		// The clip spacer runs first and registers itself as a side effect, before the optional
		// distance check.
		if (tAudioClip == null || tAudioClip.AudioClip == null || AudioManager.CheckIfAudioClipSpacerIsActive(tAudioClip, psi.IsGlobal, position))
		{
			result = null;
		}
		else
		{
			if (isTryAvoidMultiply)
			{
				// When rejected here, the request may be merged into an existing copy or queued as
				// a TAudioSpacer, so null does not always mean silence.
				if (!AudioManager.CheckTAudioSpacers(tAudioClip, psi, position))
				{
					return null;
				}
			}
			result = AudioManager.PlayTAudioClip(tAudioClip, psi, position);
		}
		return result;
	}
	private static bool CheckTAudioSpacers(TAudioClip tAudioClip, PSIAudioInfo psi, Vector3 position)
	{
		// Compares squared camera distances of the new position against pooled copies of the same
		// clip started within TAUDIOSPACER_LIMIT.
		float sqrDistance = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - position);
		foreach (TAudioSource tAudioSource in AudioManager.tAudioSources)
		{
			if (tAudioSource.IsInUse && tAudioSource.TAudioClip == tAudioClip && tAudioSource.TimeLastUpdated >= Time.time - AudioManager.TAUDIOSPACER_LIMIT)
			{
				float sourceSqrDistance = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - tAudioSource.transform.position);
				// An existing copy at least as close to the camera wins: the new request is
				// rejected and, outside replay mode, deferred.
				if (sourceSqrDistance <= sqrDistance)
				{
					if (!AudioManager.IS_TAUDIOSPACER_MODE)
					{
						AudioManager.TryAddTAudioSpacer(tAudioClip, psi, position);
					}
					return false;
				}
			}
		}
		// Otherwise the closest copy that lies farther away than the new position is considered.
		TAudioSource nearestFartherSource = null;
		float nearestFartherSqrDistance = 3.40282347E+38f;
		foreach (TAudioSource otherSource in AudioManager.tAudioSources)
		{
			if (otherSource.IsInUse && otherSource.TAudioClip == tAudioClip && otherSource.TimeLastUpdated >= Time.time - AudioManager.TAUDIOSPACER_LIMIT)
			{
				float sourceSqrDistance = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - otherSource.transform.position);
				if (sourceSqrDistance > sqrDistance && sourceSqrDistance < nearestFartherSqrDistance)
				{
					nearestFartherSqrDistance = sourceSqrDistance;
					nearestFartherSource = otherSource;
				}
			}
		}
		if (nearestFartherSource != null)
		{
			float fartherSqrDistance = Vector3.SqrMagnitude(MainManager.MainCamera.transform.position - nearestFartherSource.transform.position);
			if (fartherSqrDistance > sqrDistance)
			{
				// If that copy is close enough it is moved to the new spot and reused; e.g. new at
				// 100 and copy at 105 squared units gives 5 < 10.5, while a copy at 120 gives 20,
				// so that copy is force-stopped and the new sound plays.
				if (fartherSqrDistance - sqrDistance < AudioManager.TAUDIOSPACER_TRESHOLD)
				{
					nearestFartherSource.transform.position = position;
					return false;
				}
				nearestFartherSource.ForceStop();
				return true;
			}
			else
			{
				if (!AudioManager.IS_TAUDIOSPACER_MODE)
				{
					AudioManager.TryAddTAudioSpacer(tAudioClip, psi, position);
				}
				return false;
			}
		}
		// With no recent copy of the clip, the sound may play.
		return true;
	}
	private static void UpdateTAudioSpacers()
	{
		for (int i = 0; i < AudioManager.tAudioSpacers.Count; i++)
		{
			AudioManager.TAudioSpacer tAudioSpacer = AudioManager.tAudioSpacers[i];
			// An entry replays once it is older than TAUDIOSPACER_LIMIT, e.g. queued at 10.00 s
			// and replayed on the first update after 10.075 s.
			if (tAudioSpacer.Time + AudioManager.TAUDIOSPACER_LIMIT < Time.time)
			{
				AudioManager.IS_TAUDIOSPACER_MODE = true;
				// While the game is stopped, the entry is dropped without playing.
				if (NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.STOP)
				{
					AudioManager.PlayTAudioClipAt(tAudioSpacer.TAudioClip, tAudioSpacer.PSI, tAudioSpacer.Position, true);
				}
				AudioManager.IS_TAUDIOSPACER_MODE = false;
				// The entry is removed whether or not the replay succeeded.
				AudioManager.tAudioSpacers.RemoveAt(i--);
			}
		}
	}
	private static void TryAddTAudioSpacer(TAudioClip tAudioClip, PSIAudioInfo psi, Vector3 position)
	{
		// No duplicate check is made, so every deferral adds its own entry.
		AudioManager.tAudioSpacers.Add(new AudioManager.TAudioSpacer
		{
			TAudioClip = tAudioClip,
			PSI = psi,
			Position = position,
			Time = Time.time
		});
	}
	public static TAudioSource PlayRandomTAudioClipGlobal(PSIAudioInfo psi)
	{
		TAudioSource result;
		if (psi.TAudioClips.Count == 0)
		{
			result = null;
		}
		else
		{
			// Uses TRandom even for a single clip, unlike PlayRandomTAudioClipAt.
			TAudioClip tAudioClip = TRandom.GetRandomValueOfList<TAudioClip>(psi.TAudioClips);
			result = AudioManager.PlayTAudioClipGlobal(tAudioClip, psi);
		}
		return result;
	}
	public static TAudioSource PlayTAudioClipGlobal(TAudioClip tAudioClip, PSIAudioInfo psi)
	{
		TAudioSource result;
		if (tAudioClip == null || tAudioClip.AudioClip == null || AudioManager.CheckIfAudioClipSpacerIsActive(tAudioClip, psi.IsGlobal, Vector3.zero))
		{
			result = null;
		}
		else
		{
			// Plays at the world origin; the source is only 2D if psi.IsGlobal, since
			// PlayTAudioClipOnTAudioSource sets spatialBlend from that flag.
			TAudioSource tAudioSource = AudioManager.PlayTAudioClip(tAudioClip, psi, default(Vector3));
			result = tAudioSource;
		}
		return result;
	}
	private static TAudioSource PlayTAudioClip(TAudioClip tAudioClip, PSIAudioInfo psi, Vector3 position = default(Vector3))
	{
		// Takes the first free source in list order, which is the lowest ID, and returns null when
		// all sources are busy.
		foreach (TAudioSource tAudioSource in AudioManager.tAudioSources)
		{
			if (tAudioSource.IsFinished())
			{
				AudioManager.PlayTAudioClipOnTAudioSource(tAudioSource, tAudioClip, psi, position, 0f);
				return tAudioSource;
			}
		}
		return null;
	}
	public static void PlayTAudioClipOnTAudioSource(TAudioSource tAudioSource, TAudioClip tAudioClip, PSIAudioInfo psi, Vector3 position, float time = 0f)
	{
		if (DebugSettings.IS_DEBUG_SOUND)
		{
			Log.Writeln(Log.INFO, "AUDIO PLAYED: " + tAudioClip.Key);
		}
		tAudioSource.IsReactingToSpeed = psi.IsReactingToSpeed;
		tAudioSource.transform.position = position;
		// Volume uses the effect setting; music callers such as SetBackGroundMusic rescale it
		// afterwards.
		tAudioSource.AudioSource.volume = psi.Volume * AudioManager.GetEffectVolume();
		// Range.x and Range.y become the 3D rolloff minimum and maximum distances.
		tAudioSource.AudioSource.minDistance = psi.Range.x;
		tAudioSource.AudioSource.maxDistance = psi.Range.y;
		tAudioSource.AudioSource.clip = tAudioClip.AudioClip;
		tAudioSource.AudioSource.time = time;
		// A value of 1 makes positional cues fully 3D; 0 makes global cues 2D.
		tAudioSource.AudioSource.spatialBlend = (float)((!psi.IsGlobal) ? 1 : 0);
		tAudioSource.AudioSource.loop = psi.IsLoop;
		tAudioSource.TAudioClip = tAudioClip;
		tAudioSource.PSIAudioInfo = psi;
		tAudioSource.AudioSource.outputAudioMixerGroup = AudioManager.GetAMG(psi.AMG);
		// CheckTAudioSpacers uses this start time to find recent copies of the same clip.
		tAudioSource.TimeLastUpdated = Time.time;
		// ReInitAndPlay marks the slot as in use, so later requests skip it.
		tAudioSource.ReInitAndPlay();
		// A speed-reacting sound started while the game is stopped is paused at once, and
		// CheckFinished keeps it in use meanwhile.
		if (NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.STOP && tAudioSource.IsReactingToSpeed)
		{
			tAudioSource.Pause();
		}
	}
	public static void StopMAudioSource(TAudioSource tAudioSource)
	{
		if (tAudioSource != null)
		{
			// Stops only the Unity source and leaves the flags as they are; a pool slot is freed
			// by a later UpdateTAudioSource once it sees that playback has ended.
			tAudioSource.AudioSource.Stop();
		}
	}
	public static float GetMusicVolume()
	{
		// Category volumes are multiplied by the master volume, e.g. master 0.8 and music 0.5 give
		// 0.4.
		return Settings.AUDIO_MASTER * Settings.AUDIO_MUSIC;
	}
	public static float GetEffectVolume()
	{
		return Settings.AUDIO_MASTER * Settings.AUDIO_EFFECTS;
	}
	public static float GetAmbientVolume()
	{
		return Settings.AUDIO_MASTER * Settings.AUDIO_AMBIENT;
	}
	public static float GetMusicInGameVolume()
	{
		return Settings.AUDIO_MASTER * Settings.AUDIO_MUSIC_INGAME;
	}
	public static void SetVolumeMaster(float value)
	{
		Settings.AUDIO_MASTER = value;
		// Each setter stores the new level in Settings and then pushes it to the live sources.
		AudioManager.ResetAllVolumes();
	}
	public static void SetVolumeMusic(float value)
	{
		Settings.AUDIO_MUSIC = value;
		AudioManager.ResetAllVolumes();
	}
	public static void SetVolumeEffects(float value)
	{
		Settings.AUDIO_EFFECTS = value;
		AudioManager.ResetAllVolumes();
	}
	public static void SetVolumeAmbient(float value)
	{
		Settings.AUDIO_AMBIENT = value;
		AudioManager.ResetAllVolumes();
	}
	public static void SetVolumeMusicInGame(float value)
	{
		Settings.AUDIO_MUSIC_INGAME = value;
		AudioManager.ResetAllVolumes();
		// The in-game music setter also refreshes the settings audio panel.
		MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UISettingsAudioPanelScript.TryUpdateFromIngameSoundVolume();
	}
	public static void SetBackGroundMusicVolume(float volume)
	{
		// The argument multiplies the normal music level, so 0.5 halves it; this needs the
		// PSIAudioInfo set by SetBackGroundMusic.
		AudioManager.TAudioSourceBackGround.AudioSource.volume = AudioManager.TAudioSourceBackGround.PSIAudioInfo.Volume * AudioManager.GetMusicVolume() * volume;
		// Zero also pauses a playing track, but a later nonzero value does not resume it.
		if (volume == 0f && AudioManager.TAudioSourceBackGround.AudioSource.isPlaying)
		{
			AudioManager.TAudioSourceBackGround.Pause();
		}
	}
	public static void ResetAllVolumes()
	{
		foreach (TAudioSource tAudioSource in AudioManager.tAudioSources)
		{
			if (tAudioSource.PSIAudioInfo != null)
			{
				// IsMusic chooses the music setting over the effect setting for pooled sources
				// that have been used.
				if (tAudioSource.IsMusic)
				{
					tAudioSource.AudioSource.volume = tAudioSource.PSIAudioInfo.Volume * AudioManager.GetMusicVolume();
				}
				else
				{
					tAudioSource.AudioSource.volume = tAudioSource.PSIAudioInfo.Volume * AudioManager.GetEffectVolume();
				}
			}
		}
		foreach (TSas tSas in AudioManager.tSass)
		{
			if (!(tSas.TAudioSource == null))
			{
				// This leaves out the distance level; the next UpdateTSAS sets the volume again
				// with it.
				tSas.TAudioSource.AudioSource.volume = tSas.Volume * AudioManager.GetEffectVolume();
			}
		}
		if (AudioManager.TAudioSourceBackGround != null)
		{
			AudioManager.TAudioSourceBackGround.AudioSource.volume = AudioManager.TAudioSourceBackGround.PSIAudioInfo.Volume * AudioManager.GetMusicVolume();
		}
		// The ambient and music managers then recompute their own volumes.
		AmbientAudioManager.ResetFromAudioManager();
		BackroundMusicManager.ResetFromAudioManager();
	}
	/// <summary>
	/// Names matched by GetAMGTypeOfKey; NULL also serves as the fallback.
	/// </summary>
	public enum AMG
	{
		NULL,
		SINGLE_EFFECT
	}
	/// <summary>
	/// A positional sound held back by CheckTAudioSpacers, played again once TAUDIOSPACER_LIMIT has passed since Time.
	/// </summary>
	private class TAudioSpacer
	{
		public TAudioClip TAudioClip;
		public PSIAudioInfo PSI;
		public Vector3 Position;
		public float Time;
	}
	private partial class AudioClipSpacer
	{
		public TAudioClip AudioClip;
		public bool IsGlobal;
		public float DeadTime;
		public Vector3 Position;
		public AudioClipSpacer(TAudioClip audioClip, bool isGlobal, Vector3 position)
		{
			// DeadTime is in seconds and is counted down by UpdateAudioManager.
			this.DeadTime = 0.05f;
			this.AudioClip = audioClip;
			this.IsGlobal = isGlobal;
			this.Position = position;
		}
	}
}
