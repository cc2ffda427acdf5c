/*
 * Records the local position and rotation of a transform and its descendants as keyframe curves on
 * a new AnimationClip. Start, a delayed coroutine or a key press in Update calls initRecording,
 * which gathers the transforms into AllTransforms and creates the clip. Update then samples every
 * entry at RecordingFPS into frameProps until stopRecordingAfterSeconds has passed, and
 * StopRecording turns those samples into curve keys. AllTransforms, the first sample in frameProps
 * and the curve lists share one index order. With ExecuteInEditMode, Update also runs outside play
 * mode, where PlayerPrefs flags make it add an Animation component or strip rigidbodies and
 * colliders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PhysicsRecorderManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so with several managers it holds the last one to wake.
	/// </summary>
	public static PhysicsRecorderManager _this;
	public Transform TransformToWatch;
	private string saveDir = "Assets/LanreTro/PhysicsRecorder/Records/";
	private Animation animationObject;
	private AnimationClip animationClip;
	public string animationName = "PhysicsRecord001";
	public bool removePhysicsAfterRecording = false;
	public bool removeCollidersAfterRecording = false;
	
	/// <summary>
	/// Watched transforms in a fixed order; each entry's position equals its
	/// WatchingTransform.index.
	/// </summary>
	private List<WatchingTransform> AllTransforms = new List<WatchingTransform>();
	private bool recordRootTransform = true;
	/// <summary>
	/// Length of a recording in seconds, counted from recordingStartedTime, which initRecording
	/// takes from Time.time.
	/// </summary>
	public float stopRecordingAfterSeconds = 10f;
	private bool StartRecordOnStart = true;
	private bool isRecording = false;
	public bool recorderEnabled = false;
	/// <summary>
	/// Target samples per second; at 30 the gap is 1/30 ≈ 0.033 s, so a game running at 60 frames
	/// per second samples about every second frame.
	/// </summary>
	public int RecordingFPS = 30;
	public bool recordPoisition = true;
	public bool recordRotation = true;
	
	private Vector3[] transformPositions;
	private Quaternion[] transformRotations;
	
	public bool isLegacy = true;
	public int wrapMode = 3;
	
	public STARTMODE startMode = STARTMODE.OnPlay;
	/// <summary>
	/// Checked only when startMode is OnKeyPress.
	/// </summary>
	public KeyCode triggerKey = KeyCode.F8;
	/// <summary>
	/// Delay in seconds before recording, used only when startMode is AfterSeconds.
	/// </summary>
	public float afterSeconds = 1f;
	
	private float recordingStartedTime;
	
	//Transforms Stuff
	private List<FrameProp> frameProps = new List<FrameProp>();
	private List<TransformProp> transformProps = new List<TransformProp>();
	/// <summary>
	/// Counts Update calls since recording began; frame 1 is always sampled.
	/// </summary>
	private int frameNumber = 0;
	
	
	//Animation Curves
	private List<AnimationCurve> transformCurvesPositionX = new List<AnimationCurve>();
	private List<AnimationCurve> transformCurvesPositionY = new List<AnimationCurve>();
	private List<AnimationCurve> transformCurvesPositionZ = new List<AnimationCurve>();
	
	private List<AnimationCurve> transformCurvesRotationX = new List<AnimationCurve>();
	private List<AnimationCurve> transformCurvesRotationY = new List<AnimationCurve>();
	private List<AnimationCurve> transformCurvesRotationZ = new List<AnimationCurve>();
	private List<AnimationCurve> transformCurvesRotationW = new List<AnimationCurve>();
	/// <summary>
	/// Time gathered since the last sample; it grows in every Update and is reset to zero when a
	/// sample is taken, so any time beyond the gap is dropped.
	/// </summary>
	private float secondsThisFrame = 0f;
	private bool curvesInitialized = false;
	private Vector3 previousPosition;
	private Quaternion previousRotation;
	private Vector3 previousScale;
	
	private void Awake()
	{
		_this = this;
	}
	
	private void Start() 
	{
		// Nothing starts unless recorderEnabled is set; OnKeyPress starts are handled in Update.
		if(recorderEnabled)
		{
			if(TransformToWatch != null)
			{	
				if(startMode == STARTMODE.OnPlay)
				{
					initRecording();
					isRecording = true;
				}
				else if(startMode == STARTMODE.AfterSeconds)
				{
					StartCoroutine(delayedStartRoutine(afterSeconds));
				}
			}
			else
			{
				Debug.LogError("<: PRM :> Parent transform for recording has not been set. Recording aborted.");
			}
		}
	}

	private IEnumerator delayedStartRoutine(float seconds)
	{
		// Same start as OnPlay, after waiting afterSeconds of scaled game time.
		yield return new WaitForSeconds(seconds);
		initRecording();
		isRecording = true;
	}
	
	/// <summary>
	/// Drops what an earlier recording gathered, fills AllTransforms afresh and registers a new
	/// empty clip under animationName on the watched object's Animation, adding that component if
	/// absent.
	/// </summary>
	private void initRecording()
	{
		if(TransformToWatch != null)
		{
			recordingStartedTime = Time.time;
			AllTransforms.Clear();
			frameProps.Clear();
			frameNumber = 0;
			curvesInitialized = false;
			transformCurvesPositionX.Clear();
			transformCurvesPositionY.Clear();
			transformCurvesPositionZ.Clear();
			transformCurvesRotationX.Clear();
			transformCurvesRotationY.Clear();
			transformCurvesRotationZ.Clear();
			transformCurvesRotationW.Clear();
			
			findAllTransforms();
			
			if(TransformToWatch.GetComponent<Animation>() == null)
			{
				TransformToWatch.gameObject.AddComponent<Animation>();
				animationObject = TransformToWatch.GetComponent<Animation>();
			}
			else
			{
				animationObject = TransformToWatch.GetComponent<Animation>();
			}
			
			animationClip = new AnimationClip();
			
			// 1 Once, 2 ClampForever, 4 Loop, 5 Clamp, 6 PingPong; 3 and any other value give
			// WrapMode.Default.
			switch(wrapMode)
			{
				case 1 : animationClip.wrapMode = WrapMode.Once; break;
				case 2 : animationClip.wrapMode = WrapMode.ClampForever; break;
				case 3 : animationClip.wrapMode = WrapMode.Default; break;
				case 4 : animationClip.wrapMode = WrapMode.Loop; break;
				case 5 : animationClip.wrapMode = WrapMode.Clamp; break;  
				case 6 : animationClip.wrapMode = WrapMode.PingPong; break;
				default : animationClip.wrapMode = WrapMode.Default; break;
			}
			
			animationObject.AddClip(animationClip, animationName);
		}
		else
		{
			Debug.LogError("<: PRM :> Parent transform for recording has not been set. Recording aborted.");
		}
	}
	
	private void findAllTransforms()
	{
		// The root gets index 0 and an empty path, which SetCurve reads as the object holding the
		// Animation component.
		WatchingTransform rootComponents = new WatchingTransform();
		rootComponents.thisTransform = TransformToWatch;
		rootComponents.relativePath = String.Empty;
		rootComponents.index = 0;
		
		AllTransforms.Add(rootComponents);
		
		int id = 1;
		// GetComponentsInChildren includes TransformToWatch's own Transform, so the root is listed
		// again at index 1, also with an empty path; inactive children are left out.
		Transform[] trs = TransformToWatch.GetComponentsInChildren<Transform>();
		foreach(Transform tr in trs)
		{
			WatchingTransform watchingTransform = new WatchingTransform();
			watchingTransform.thisTransform = tr;
			watchingTransform.parentTransform = tr.parent;
			watchingTransform.relativePath = getRelativePathOfTransform(tr);
			// createAnimationCurves uses this index to pick the entry's curve from each curve
			// list.
			watchingTransform.index = id;
			
			AllTransforms.Add(watchingTransform);
			
			id++;
		}
	}
	
	private void Update()
	{
		secondsThisFrame += Time.deltaTime;
		if(TransformToWatch != null)
		{
			// A key press starts a recording only when none is running, so pressing it
			// mid-recording does nothing.
			if(startMode == STARTMODE.OnKeyPress && Input.GetKeyDown(triggerKey) && !isRecording)
			{
				initRecording();
				isRecording = true;
			}
			
			if(isRecording)
			{
				frameNumber++;
				
				// Started at time 2 with stopRecordingAfterSeconds 10, the first frame with
				// Time.time at or past 12 stops instead of sampling.
				if(Time.time >= (stopRecordingAfterSeconds+recordingStartedTime))
				{
					Debug.Log("Finished recording");
					StopRecording();
				}
				
				else
				{
					// The first recorded frame is always sampled so initAnimationCurves has one
					// sample per entry; a RecordingFPS of 0 makes the gap float infinity, leaving
					// only that sample.
					if(secondsThisFrame >= (1f/RecordingFPS) || frameNumber == 1)
					{
						secondsThisFrame = 0f;
						
						// One FrameProp per entry is appended in AllTransforms order, so
						// frameProps[id] for id below AllTransforms.Count is entry id of the first
						// sample.
						foreach(WatchingTransform fTransform in AllTransforms)
						{
							FrameProp newFrameProp = new FrameProp();
							newFrameProp.frameNumber = frameNumber;
							newFrameProp.time = Time.time;
							newFrameProp.transformObject = fTransform.thisTransform;
							newFrameProp.transformIndex = fTransform.index;
							TransformProp transformProp = new TransformProp();
							transformProp.position = fTransform.thisTransform.localPosition;
							transformProp.rotation = fTransform.thisTransform.localRotation;
							transformProp.scale = fTransform.thisTransform.localScale;
							
							// The root keeps an empty path, matching the root entries from
							// findAllTransforms.
							if(fTransform.thisTransform == TransformToWatch)
							{
								transformProp.relativePath = String.Empty;
							}
							else
							{
								transformProp.relativePath = getRelativePathOfTransform(fTransform.thisTransform);
							}
							
							newFrameProp.transformProp = transformProp;
							
							frameProps.Add(newFrameProp);
						}
					}
					
					// Runs once per recording, right after the first sample exists, because curve
					// paths are read from frameProps.
					if(!curvesInitialized)
						initAnimationCurves();
				}
			}
		}
		
		// This branch runs in the editor outside play mode and acts on flags a recording left in
		// PlayerPrefs.
		if(!Application.isPlaying)
		{
			isRecording = false;
			// Leaving play mode restores the scene without AllTransforms, so it is gathered again.
			if(AllTransforms.Count == 0 && TransformToWatch != null)
				findAllTransforms();
			
			// Replaces any Animation component with a new one whose default clip is animationClip,
			// then clears the flag so this happens once.
			if(PlayerPrefs.GetInt("CreateAnimationAfterRecording") == 1)
			{
				if(TransformToWatch.GetComponent<Animation>())
					DestroyImmediate(TransformToWatch.GetComponent<Animation>());
				
				Animation newAnimObject = TransformToWatch.gameObject.AddComponent<Animation>();
				newAnimObject.AddClip(animationClip, animationName);
				newAnimObject.clip = animationClip;
				
				Debug.Log("<: PRM :> Animation component created on 'Parent' GamObject.");
				PlayerPrefs.SetInt("CreateAnimationAfterRecording", 0);
			}
			
			// StopRecording stores removePhysicsAfterRecording under this key; here, in edit mode,
			// rigidbodies on every watched transform are removed and the flag cleared.
			if(PlayerPrefs.GetInt("PhysicsRecorderRemoveRigidbodies") == 1)
			{
				foreach(WatchingTransform _watchingTr in AllTransforms)
				{
					if(_watchingTr.thisTransform.GetComponent<Rigidbody>())
					{
						DestroyImmediate(_watchingTr.thisTransform.GetComponent<Rigidbody>());
					}
				}
				Debug.Log("<: PRM :> Rigidbody components removed from GameObjects.");
				PlayerPrefs.SetInt("PhysicsRecorderRemoveRigidbodies", 0);
			}
			
			if(PlayerPrefs.GetInt("PhysicsRecorderRemoveColliders") == 1)
			{
				// Only the six collider types checked here are removed, and at most one component
				// of each type per object.
				foreach(WatchingTransform _watchingTr2 in AllTransforms)
				{
					if(_watchingTr2.thisTransform.GetComponent<BoxCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<BoxCollider>());
					}
					if(_watchingTr2.thisTransform.GetComponent<CapsuleCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<CapsuleCollider>());
					}
					if(_watchingTr2.thisTransform.GetComponent<MeshCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<MeshCollider>());
					}
					if(_watchingTr2.thisTransform.GetComponent<SphereCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<SphereCollider>());
					}
					if(_watchingTr2.thisTransform.GetComponent<WheelCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<WheelCollider>());
					}
					if(_watchingTr2.thisTransform.GetComponent<TerrainCollider>())
					{
						DestroyImmediate(_watchingTr2.thisTransform.GetComponent<TerrainCollider>());
					}
				}
				Debug.Log("<: PRM :> Collider components removed from GameObjects.");
				PlayerPrefs.SetInt("PhysicsRecorderRemoveColliders", 0);
			}
		}
	}
	
	/// <summary>
	/// Joins names with '/' from just below TransformToWatch down to tr; for Root/Body/Arm it
	/// returns "Body/Arm". tr must lie under TransformToWatch, because the loop climbs parents
	/// until it meets it.
	/// </summary>
	private string getRelativePathOfTransform(Transform tr)
	{
		if(tr == TransformToWatch)
			return String.Empty;
		
		GameObject thisGameObject = tr.gameObject;
		string relativePath = thisGameObject.name;
		
		while(thisGameObject.transform.parent != TransformToWatch)
		{
			thisGameObject = thisGameObject.transform.parent.gameObject;
			relativePath = thisGameObject.name + "/" + relativePath;
		}
		
		return relativePath;
	}
	
	private void initAnimationCurves()
	{
		curvesInitialized = true;
		int id = 0;
		
		// Curves are made in AllTransforms order, so list position id matches the entry's index;
		// each is set on the clip under the path from that entry's first sample, frameProps[id].
		foreach(WatchingTransform t in AllTransforms)
		{
			if(recordPoisition)
			{
				// These curves stay empty until createAnimationCurves adds keys when recording
				// stops.
				AnimationCurve transformCurvePositionX = new AnimationCurve();
				AnimationCurve transformCurvePositionY = new AnimationCurve();
				AnimationCurve transformCurvePositionZ = new AnimationCurve();
				
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.x", transformCurvePositionX);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.y", transformCurvePositionY);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.z", transformCurvePositionZ);
				
				transformCurvesPositionX.Add(transformCurvePositionX);
				transformCurvesPositionY.Add(transformCurvePositionY);
				transformCurvesPositionZ.Add(transformCurvePositionZ);
			}
			
			if(recordRotation)
			{
				AnimationCurve transformCurveRotationX = new AnimationCurve();
				AnimationCurve transformCurveRotationY = new AnimationCurve();
				AnimationCurve transformCurveRotationZ = new AnimationCurve();
				AnimationCurve transformCurveRotationW = new AnimationCurve();
					
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.x", transformCurveRotationX);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.y", transformCurveRotationY);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.z", transformCurveRotationZ);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.w", transformCurveRotationW);
				
				transformCurvesRotationX.Add(transformCurveRotationX);
				transformCurvesRotationY.Add(transformCurveRotationY);
				transformCurvesRotationZ.Add(transformCurveRotationZ);
				transformCurvesRotationW.Add(transformCurveRotationW);
			}
			
			id++;
		}
	}
	
	private void StopRecording()
	{
		// Keys are added to the curves first, and attachGeneratedCurvesToAnimationClip then sets
		// the filled curves on the clip.
		isRecording = false;
		
		createAnimationCurves();
		attachGeneratedCurvesToAnimationClip();
		SaveAnimationFileToDisk();
		
		// PlayerPrefs values outlast play mode, which is how the edit-mode branch of Update learns
		// which components to strip.
		if(removePhysicsAfterRecording)
		{
			PlayerPrefs.SetInt("PhysicsRecorderRemoveRigidbodies", 1);
		}
		else
		{
			PlayerPrefs.SetInt("PhysicsRecorderRemoveRigidbodies", 0);
		}
		
		if(removeCollidersAfterRecording)
		{
			PlayerPrefs.SetInt("PhysicsRecorderRemoveColliders", 1);
		}
		else
		{
			PlayerPrefs.SetInt("PhysicsRecorderRemoveColliders", 0);
		}
	}
	
	private void createAnimationCurves()
	{
		foreach(FrameProp frameProp in frameProps)
		{
			// Each key lands at the time of its sample, counted from the first sample.
			float keyPos = frameProp.time - frameProps[0].time;
			
			// With recordRootTransform set, samples of TransformToWatch are keyed too; otherwise
			// they are skipped.
			if(recordRootTransform || frameProp.transformObject != TransformToWatch)
			{
				if(recordPoisition)
				{
					// transformIndex picks the entry's own curve; a sample taken at 2.05 s when
					// the first was at 2.00 s adds a key at 0.05.
					transformCurvesPositionX[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.position.x);
					transformCurvesPositionY[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.position.y);
					transformCurvesPositionZ[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.position.z);
				}
				
				if(recordRotation)
				{
					transformCurvesRotationX[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.rotation.x);
					transformCurvesRotationY[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.rotation.y);
					transformCurvesRotationZ[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.rotation.z);
					transformCurvesRotationW[frameProp.transformIndex].AddKey(keyPos, frameProp.transformProp.rotation.w);
				}
			}
		}
	}
	
	private void attachGeneratedCurvesToAnimationClip()
	{
		int id = 0;
		foreach(WatchingTransform t in AllTransforms)
		{
			if(recordPoisition)
			{
				// frameProps[id] is entry id of the first sample, so its transformIndex equals id
				// and pairs each path with the curve made for it in initAnimationCurves.
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.x", transformCurvesPositionX[frameProps[id].transformIndex]);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.y", transformCurvesPositionY[frameProps[id].transformIndex]);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localPosition.z", transformCurvesPositionZ[frameProps[id].transformIndex]);
			}
			
			if(recordRotation)
			{
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.x", transformCurvesRotationX[frameProps[id].transformIndex]);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.y", transformCurvesRotationY[frameProps[id].transformIndex]);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.z", transformCurvesRotationZ[frameProps[id].transformIndex]);
				animationClip.SetCurve(frameProps[id].transformProp.relativePath, typeof(Transform), "localRotation.w", transformCurvesRotationW[frameProps[id].transformIndex]);
			}
			
			id++;
		}
	}
	
	private void SaveAnimationFileToDisk()
	{
	}
}
