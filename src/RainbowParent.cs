/*
 * Rocks its object back and forth between the startV and endV rotations on a smootherstep ease,
 * and on NoderMain's flip event adds a Rotator that turns it to 90 degrees about X over 3 s. The
 * first Awake creates one shared origin transform, and instances flagged addToOrigoOfRainbows move
 * under it in Start.
 */
using UnityEngine;

public class RainbowParent : MonoBehaviour
{
	private Transform _transform;

	private float timer;

	public float timerLegacy = 3f;

	public static Transform origoOfRainbows;

	public Vector3 startV;

	public Vector3 endV;

	private Transform cameraTransform;

	public bool addToOrigoOfRainbows;

	private void Awake()
	{
		if (origoOfRainbows == null)
		{
			origoOfRainbows = new GameObject("OrigoOfRainBows").transform;
		}
	}

	private void Start()
	{
		_transform = transform;
		// Removed again in OnDestroy.
		NoderMain.OnlFlippRainbows90 += Rotate90X;
		cameraTransform = Camera.main.transform;
		if (addToOrigoOfRainbows)
		{
			_transform.parent = origoOfRainbows;
		}
	}

	private void Update()
	{
		if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localRotation = Quaternion.Slerp(Quaternion.Euler(startV), Quaternion.Euler(endV), t);
			timer += Time.deltaTime;
		}
		else
		{
			// Swapping the ends reverses the swing, and every later leg lasts 3 s.
			Vector3 temp = startV;
			startV = endV;
			endV = temp;
			timer = 0f;
			timerLegacy = 3f;
		}
	}

	private void Rotate90X()
	{
		Rotator rotator = gameObject.AddComponent<Rotator>();
		// Keeps the current y and z angles and turns x to 90.
		rotator.targetRotation = Quaternion.Euler(90f, _transform.localRotation.eulerAngles.y, _transform.localRotation.eulerAngles.z);
		rotator.duration = 3f;
		rotator.resetToOldParentAfter = false;
	}

	private void OnDestroy()
	{
		NoderMain.OnlFlippRainbows90 -= Rotate90X;
	}
}
