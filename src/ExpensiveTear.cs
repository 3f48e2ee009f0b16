/*
 * Drives one tear through a staged animation that NoderMain events switch: each OnStep handler
 * sets start and target positions, a duration and a single step flag, and Update runs the matching
 * Step method to ease the tear there on a smootherstep curve. Tears share static state: the
 * finalColors palette and its index, an increasing rotationId, the leader instance and the parent
 * transform. When step 3 ends, each non-leader is hung on its own spinning rotator beside the
 * leader and faded to a palette colour, while the leader runs a timed coroutine that adds
 * bouncers, a HalfTab and a camera spinner. Only the leader listens for the rainbow, bobbing and
 * falling events, and the rainbow event spawns a ring of 18 RainbowStar objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExpensiveTear : MonoBehaviour
{
	private Transform _transform;

	private Color myFinalColor = Color.red;

	/// <summary>
	/// Length in seconds of the current eased move; the step handlers reset it together with timer.
	/// </summary>
	public float timerLegacy = 3f;

	private Color startColor = new Color(1f, 0.3993f, 0f);

	private Color endColor = Color.blue;

	private Color currentColor = new Color(1f, 0.3993f, 0f);

	public float freq = 0.1337f;

	private float exFlashDuration = 17f;

	private Vector3 startLocalPosition = new Vector3(0f, 0f, 0f);

	private float timer;

	/// <summary>
	/// Shared by all tears and filled once by the first Awake; finalColorIndex moves up by one per
	/// non-leader tear in Step3 and wraps round the eight colours.
	/// </summary>
	public static Color[] finalColors;

	/// <summary>
	/// Read modulo the array length, so it can keep counting past eight without leaving the array.
	/// </summary>
	public static int finalColorIndex;

	/// <summary>
	/// Every tear's Start writes its own parent here, so the last tear to start decides the value;
	/// the leader adds ExpensiveParentLogic to it.
	/// </summary>
	public static Transform expensiveParent;

	/// <summary>
	/// Set in the leader's Start; non-leaders read it when Step3 ends, so the leader must have
	/// started by then.
	/// </summary>
	public static ExpensiveTear leader;

	private Vector3 originalLocalScale;

	private ParticleSystem[] ps;

	public ParticleSystem fizzle;

	public ParticleSystem dripple;

	public ParticleSystem rainbow;

	private bool hasActivatedParticleSystem;

	private Vector3 startVector;

	private int tearState;

	private Vector3 originalLocalPosition;

	private Vector3 endLolcalPosition;

	private float currentTime;

	private bool hasResetMaterials;

	private Material modelMaterialInstance;

	private bool changeColor;

	public Vector3 targetLocalPosition;

	public Vector3 nextTargetPosition;

	public bool theLeader;

	public Vector3 finalLocalPosition;

	private bool step1;

	private bool step2;

	private bool step3;

	private bool step4;

	private bool step5;

	private Transform rotatorObject;

	/// <summary>
	/// The first Awake lifts it from 0 to 10, then each Awake adds one, so tears get ids 11, 12, 13
	/// and so on.
	/// </summary>
	public static int rotationId;

	private Vector3 targetRotationEulers = Vector3.zero;

	/// <summary>
	/// Spin rate in degrees per second on each axis, ten times myRotationId.
	/// </summary>
	private Vector3 targetRotationLegacy = Vector3.zero;

	private int myRotationId;

	private bool stopShuffle;

	private float stopShuffleTimer;

	private float stopShuffleTimerLegacy = 2f;

	/// <summary>
	/// Saved every spinning frame so the stop phase eases back from where the spin left off.
	/// </summary>
	private Quaternion lastRotaitonObjectValue;

	private float shuffleColorTimer;

	private float shuffleColorTimerLegacy = 1f;

	private bool finalcolorTheMaterial;

	private Color currentClr;

	private Color[] leaderColorRamps;

	private List<Transform> siblingsInParent;

	private ExpensiveBouncer expensiveBouncer;

	private bool hasDoneInitialRainbow;

	private float nextRX = 55f;

	private void Awake()
	{
		if (finalColors == null)
		{
			finalColors = new Color[8]
			{
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f),
				new Color(0.360569f, 0f, 1f)
			};
		}
		_transform = transform;
		ps = gameObject.GetComponentsInChildren<ParticleSystem>();
		originalLocalScale = _transform.localScale;
		// startVector keeps this 0.09 size as the leader's starting scale for its Step4 growth.
		_transform.localScale = startVector = new Vector3(0.09f, 0.09f, 0.09f);
		// OnDestroy removes these subscriptions and the leader's.
		NoderMain.OnStep1 += OnStep1;
		NoderMain.OnStep2 += OnStep2;
		NoderMain.OnStep3 += OnStep3;
		NoderMain.OnStep4 += OnStep4;
		NoderMain.OnEndExpensiveShuffle += OnEndExpensiveShuffle;
		if (rotationId == 0)
		{
			rotationId = 10;
		}
		rotationId++;
		myRotationId = rotationId;
	}

	private void Start()
	{
		// Every child renderer gets the same cloned material, so the colour writes in Update
		// recolour this whole tear at once.
		modelMaterialInstance = Object.Instantiate(gameObject.GetComponentInChildren<Renderer>().material);
		foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
		{
			r.material = modelMaterialInstance;
		}
		// This starting colour is the base for both the final-colour fade and the blue flash.
		currentColor = modelMaterialInstance.GetColor("_BaseColor");
		startColor = currentColor;
		startLocalPosition = _transform.localPosition;
		if (theLeader)
		{
			NoderMain.OnCreateRainbow += CreateRainbowFromEvent;
			NoderMain.OnDropIsBobbing += OnDropIsBobbing;
			NoderMain.OnStartFalling += AttachToCameraRoot;
			leader = this;
			NoderMain.OnStep4Leader += OnStep4Leader;
			leaderColorRamps = new Color[8]
			{
				new Color(0.1337f, 0f, 0f),
				new Color(0.1337f, 0f, 0.1337f),
				new Color(0f, 0.03574511f, 0.6226415f),
				new Color(0f, 0.1037736f, 0.03446909f),
				new Color(0.08888552f, 0.1603774f, 0.008321469f),
				new Color(0.3584906f, 0.3191099f, 0f),
				new Color(0.3568628f, 0.09202877f, 0f),
				new Color(0.7169812f, 0f, 0.3105979f)
			};
		}
		expensiveParent = transform.parent;
	}

	private void OnEndExpensiveShuffle()
	{
		// Update then eases the rotator back to no rotation over two seconds.
		stopShuffle = true;
		ExpensiveBouncer bouncer = gameObject.GetComponent<ExpensiveBouncer>();
		if (bouncer != null)
		{
			bouncer.EndAll();
		}
	}

	private void AttachToCameraRoot()
	{
		// Unity keeps the world position on reparenting, so the tear stays put and from then on
		// moves with the camera's root.
		_transform.parent = Camera.main.transform.root;
	}

	private void OnDropIsBobbing()
	{
		gameObject.AddComponent<TearPingPongLocalPosition>();
		dripple.Play();
	}

	private void Step1()
	{
		if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			// Smootherstep t³(6t²−15t+10): t 0.25 gives about 0.10 and t 0.5 gives 0.5, so the
			// move starts and ends slowly. OnStep1 does not reset timer, so this step uses timer
			// and timerLegacy as they stand.
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localPosition = Vector3.Lerp(startLocalPosition, targetLocalPosition, t);
			timer += Time.deltaTime;
		}
		else
		{
			step1 = false;
		}
	}

	private void Step2()
	{
		if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localPosition = Vector3.Lerp(startLocalPosition, targetLocalPosition, t);
			timer += Time.deltaTime;
		}
		else
		{
			step2 = false;
		}
	}

	/// <summary>
	/// Same eased move as Step1; step3 is cleared first, so the hand-off below runs once.
	/// </summary>
	private void Step3()
	{
		if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localPosition = Vector3.Lerp(startLocalPosition, targetLocalPosition, t);
			timer += Time.deltaTime;
			return;
		}
		step3 = false;
		finalcolorTheMaterial = true;
		if (!theLeader)
		{
			// The rotator is placed under the leader at local (1,1,1) with unit scale and no
			// rotation, then moved to this tear's parent keeping that world pose; the tear then
			// hangs under it, so Update's spin swings it about that point.
			rotatorObject = new GameObject("RotatorObject").transform;
			rotatorObject.parent = leader.transform;
			rotatorObject.localPosition = Vector3.one;
			rotatorObject.localScale = Vector3.one;
			rotatorObject.localRotation = Quaternion.identity;
			rotatorObject.parent = transform.parent;
			// Id 11 gives 110 degrees per second on each axis.
			targetRotationLegacy = new Vector3(myRotationId * 10, myRotationId * 10, myRotationId * 10);
			transform.parent = rotatorObject;
			// Slots are taken in the order tears finish Step3.
			myFinalColor = finalColors[finalColorIndex % finalColors.Length];
			finalColorIndex++;
		}
		else
		{
			originalLocalScale = transform.localScale;
			StartCoroutine(WaitBeforeCapsule(3f));
			expensiveParent.gameObject.AddComponent<ExpensiveParentLogic>();
		}
	}

	/// <summary>
	/// With 3 seconds the camera spinner is made about 8.6 s after Step3 ends: 3 s of bouncing, 1.9
	/// s until the bounce ends, 0.35 s plus a frame, then 3.35 s.
	/// </summary>
	private IEnumerator WaitBeforeCapsule(float seconds)
	{
		expensiveBouncer = gameObject.AddComponent<ExpensiveBouncer>();
		expensiveBouncer.bouncerEndScaleValue = 1.5f;
		expensiveBouncer.bouncerTimerLegacy3 = 0.2f;
		expensiveBouncer.initTimerLegacy3 = 0.1f;
		yield return new WaitForSeconds(seconds - 0.377f);
		yield return new WaitForSeconds(0.377f);
		GameObject halfTab = Object.Instantiate(Resources.Load("HalfTab")) as GameObject;
		// Zero local position under the tear puts the HalfTab on the tear, and moving it to the
		// tear's parent keeps that world position while the tear bounces.
		halfTab.transform.parent = transform;
		halfTab.transform.localPosition = Vector3.zero;
		halfTab.transform.parent = transform.parent;
		yield return new WaitForSeconds(1.9f);
		expensiveBouncer.EndAll();
		yield return new WaitForSeconds(0.35f);
		yield return new WaitForEndOfFrame();
		// From here the HalfTab follows the tear.
		halfTab.transform.parent = transform;
		expensiveBouncer = gameObject.AddComponent<ExpensiveBouncer>();
		expensiveBouncer.bouncerEndScaleValue = 1.25f;
		expensiveBouncer.bouncerTimerLegacy3 = 0.2f;
		expensiveBouncer.initTimerLegacy3 = 0.001f;
		// Needs a child path Graphics/Sphere, since Find returns null when a child is missing.
		transform.Find("Graphics").Find("Sphere").gameObject.AddComponent<ColorRamper3000>().duration = 0.5f;
		yield return new WaitForSeconds(3.35f);
		GameObject tempParent = new GameObject("spinner");
		// The spinner takes the tear's position and rotation, moves under the camera's current
		// parent keeping that pose, and then becomes the camera's parent.
		tempParent.AddComponent<RotateCameraAroundPill>().oldParent = Camera.main.transform.parent;
		tempParent.transform.parent = transform;
		tempParent.transform.localPosition = Vector3.zero;
		tempParent.transform.localRotation = Quaternion.identity;
		tempParent.transform.parent = Camera.main.transform.parent;
		Camera.main.transform.parent = tempParent.transform;
	}

	/// <summary>
	/// The leader also grows from 0.09 to unit scale on the same curve; each non-leader is then
	/// destroyed 5 s later.
	/// </summary>
	private void Step4()
	{
		if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localPosition = Vector3.Lerp(startLocalPosition, targetLocalPosition, t);
			if (theLeader)
			{
				_transform.localScale = Vector3.Lerp(startVector, Vector3.one, t);
			}
			timer += Time.deltaTime;
			return;
		}
		step4 = false;
		tearState++;
		if (!theLeader)
		{
			Object.Destroy(gameObject, 5f);
		}
	}

	/// <summary>
	/// Each handler leaves only its own step flag set, so Update runs one step at a time.
	/// </summary>
	private void OnStep1()
	{
		step1 = true;
		step2 = false;
		step3 = false;
		step4 = false;
	}

	private void OnStep2()
	{
		// Only the first step-2 event starts a move; repeats just re-enable step2, which resumes
		// an unfinished move or clears itself at once.
		if (!hasActivatedParticleSystem)
		{
			startLocalPosition = _transform.localPosition;
			targetLocalPosition = nextTargetPosition;
			tearState++;
			timer = 0f;
			timerLegacy = 1.25f;
			hasActivatedParticleSystem = true;
		}
		step2 = true;
		step1 = false;
		step3 = false;
		step4 = false;
	}

	private void OnStep3()
	{
		startLocalPosition = _transform.localPosition;
		// Each call adds 40 to y, and the leader gets 15 more: from y 0 a non-leader heads to 40
		// and the leader to 55. Repeated events keep adding.
		nextTargetPosition.y += 40f;
		targetLocalPosition = nextTargetPosition;
		tearState++;
		timerLegacy = 3f;
		timer = 0f;
		if (theLeader)
		{
			nextTargetPosition.y += 15f;
			targetLocalPosition = nextTargetPosition;
		}
		else
		{
			timerLegacy = 3f;
		}
		originalLocalPosition = _transform.localPosition;
		step3 = true;
		step2 = false;
		step1 = false;
		step4 = false;
	}

	private void OnStep4()
	{
		// The leader gets its equivalent setup from OnStep4Leader, a separate event.
		if (!theLeader)
		{
			tearState++;
			timer = 0f;
			timerLegacy = 5f;
			if (!theLeader)
			{
				startLocalPosition = _transform.localPosition;
				targetLocalPosition = finalLocalPosition;
				// MainModule is a view onto the particle system, so setting the copy still changes
				// the system.
				ParticleSystem.MainModule main = rainbow.main;
				main.startLifetime = 3.337f;
				rainbow.Play();
			}
			else
			{
				timerLegacy = 5f;
				changeColor = true;
				startLocalPosition = _transform.localPosition;
				targetLocalPosition = finalLocalPosition;
			}
			// The 17 s flash to blue takes priority in Update over the final-colour fade.
			changeColor = true;
			step4 = true;
			step2 = false;
			step3 = false;
			step1 = false;
		}
	}

	/// <summary>
	/// For the leader this restarts timer, sets a 5 s move to finalLocalPosition and turns on the
	/// colour flash.
	/// </summary>
	private void OnStep4Leader()
	{
		if (theLeader)
		{
			tearState++;
			timer = 0f;
			timerLegacy = 5f;
			if (!theLeader)
			{
				startLocalPosition = _transform.localPosition;
				targetLocalPosition = finalLocalPosition;
				rainbow.Play();
			}
			else
			{
				timerLegacy = 5f;
				changeColor = true;
				startLocalPosition = _transform.localPosition;
				targetLocalPosition = finalLocalPosition;
			}
			changeColor = true;
			step4 = true;
			step2 = false;
			step3 = false;
			step1 = false;
		}
	}

	private void Update()
	{
		if (changeColor)
		{
			// Linear blend on smoothDeltaTime: at 8.5 s of 17 the colour is halfway to blue; after
			// 17 s the last written colour stays.
			if (currentTime < exFlashDuration)
			{
				float t = currentTime / exFlashDuration;
				currentColor = Color.Lerp(startColor, endColor, t);
				modelMaterialInstance.SetColor("_BaseColor", currentColor);
				modelMaterialInstance.SetColor("_EmissiveColor", currentColor);
			}
			else if (!hasResetMaterials)
			{
				hasResetMaterials = true;
			}
			currentTime += Time.smoothDeltaTime;
		}
		else if (finalcolorTheMaterial && !theLeader)
		{
			// On finishing, startColor takes the reached colour, so a later flash starts from it.
			shuffleColorTimer += Time.deltaTime;
			if (shuffleColorTimer < shuffleColorTimerLegacy)
			{
				float t = shuffleColorTimer / shuffleColorTimerLegacy;
				currentClr = Color.Lerp(startColor, myFinalColor, t);
				modelMaterialInstance.SetColor("_BaseColor", currentClr);
				modelMaterialInstance.SetColor("_EmissiveColor", currentClr);
			}
			else
			{
				startColor = currentClr;
				finalcolorTheMaterial = false;
			}
		}
		if (step1)
		{
			Step1();
		}
		if (step2)
		{
			Step2();
		}
		if (step3)
		{
			Step3();
		}
		if (step4)
		{
			Step4();
		}
		if (rotatorObject != null)
		{
			if (!stopShuffle)
			{
				// At 60 fps id 11 adds about 1.8 degrees per axis per frame. Slerp clamps its
				// factor to 1, so at 70 fps or slower the rotator lands on the target each frame,
				// and faster rates only ease part way.
				targetRotationEulers += targetRotationLegacy * Time.smoothDeltaTime;
				rotatorObject.localRotation = Quaternion.Slerp(rotatorObject.localRotation, Quaternion.Euler(targetRotationEulers), Time.smoothDeltaTime * 70f);
				lastRotaitonObjectValue = rotatorObject.localRotation;
			}
			else
			{
				// Past 2 s the tear is moved to the rotator's parent, keeping its world pose.
				float t = stopShuffleTimer / stopShuffleTimerLegacy;
				rotatorObject.localRotation = Quaternion.Slerp(lastRotaitonObjectValue, Quaternion.Euler(Vector3.zero), t);
				stopShuffleTimer += Time.deltaTime;
				if (stopShuffleTimer > stopShuffleTimerLegacy)
				{
					transform.parent = rotatorObject.parent;
				}
			}
		}
	}

	/// <summary>
	/// First call fires a ring from radius 15 out to 55; each later call fires from nextRX + 33 in
	/// to nextRX, so the second goes from 121 to 88 and the third from 154 to 121.
	/// </summary>
	private void CreateRainbowFromEvent()
	{
		if (hasDoneInitialRainbow)
		{
			ShootRainbows(nextRX + 33f, nextRX);
		}
		else
		{
			// Detaching, moving the parent onto the tear and reattaching leaves the tear in place
			// with its parent's pivot on it.
			Transform parent = _transform.parent;
			_transform.parent = null;
			parent.position = _transform.position;
			_transform.parent = parent;
			ShootRainbows(15f, nextRX);
			hasDoneInitialRainbow = true;
		}
		nextRX += 33f;
	}

	/// <summary>
	/// Stars sit evenly round a circle in the XY plane about the tear's local position, move out to
	/// radius rX in 1 s, then swing between rX and rMX; their RainbowParent rocks 0 to 180 degrees
	/// about Z and is destroyed with them after 30 s.
	/// </summary>
	private void ShootRainbows(float rX, float rMX)
	{
		float radiusX = rX;
		float radiusY = rX;
		float multiplier = rMX;
		float multiplierY = rMX;
		GameObject rainbowStarPrefab = Resources.Load("RainbowStar") as GameObject;
		GameObject parentGO = new GameObject("RainbowParent");
		RainbowParent rainbowParent = parentGO.AddComponent<RainbowParent>();
		rainbowParent.addToOrigoOfRainbows = true;
		Object.Destroy(rainbowParent.gameObject, 30f);
		rainbowParent.transform.position = _transform.parent.position;
		rainbowParent.startV = Vector3.zero;
		rainbowParent.endV = new Vector3(0f, 0f, 180f);
		int tot = 18;
		for (int i = 0; i < tot; i++)
		{
			GameObject g = Object.Instantiate(rainbowStarPrefab);
			g.transform.parent = parentGO.transform;
			RainbowStar rainbowStar = g.GetComponent<RainbowStar>();
			Vector3 targetPosition = Vector3.zero;
			// i 3 gives π/3, so with rX 15 the first target is about (13.0, 7.5) plus the tear's
			// local position.
			float perc = i * 1f / tot * Mathf.PI * 2f;
			float sinOp = Mathf.Sin(perc) * radiusX;
			float cosOp = Mathf.Cos(perc) * radiusY;
			targetPosition = new Vector3(sinOp, cosOp, 0f) + transform.localPosition;
			// RainbowStar reads its start position in Start, which runs after this assignment.
			g.transform.localPosition = transform.localPosition;
			rainbowStar.targetLocalPosition = targetPosition;
			rainbowStar.timerLegacy = 1f;
			sinOp = Mathf.Sin(perc) * multiplier;
			cosOp = Mathf.Cos(perc) * multiplierY;
			targetPosition = new Vector3(sinOp, cosOp, 0f) + transform.localPosition;
			rainbowStar.nextTargetPosition = targetPosition;
		}
	}

	/// <summary>
	/// Removing a handler that was never added leaves the event unchanged, so non-leaders can run
	/// the leader-only removals too.
	/// </summary>
	private void OnDestroy()
	{
		NoderMain.OnStep1 -= OnStep1;
		NoderMain.OnStep2 -= OnStep2;
		NoderMain.OnStep3 -= OnStep3;
		NoderMain.OnStep4 -= OnStep4;
		NoderMain.OnEndExpensiveShuffle -= OnEndExpensiveShuffle;
		NoderMain.OnCreateRainbow -= CreateRainbowFromEvent;
		NoderMain.OnDropIsBobbing -= OnDropIsBobbing;
		NoderMain.OnStartFalling -= AttachToCameraRoot;
		NoderMain.OnStep4Leader -= OnStep4Leader;
	}
}
