/*
 * Moves a star out to targetLocalPosition over timerLegacy seconds, starts its rainbow particles,
 * then swings it without end between that point and nextTargetPosition.
 */
using UnityEngine;

public class RainbowStar : MonoBehaviour
{
	private Transform _transform;

	private float timer;

	public float timerLegacy = 3f;

	private Vector3 startLocalPosition = new Vector3(0f, 0f, 0f);

	public float duration1 = 3f;

	public float duration2 = 2f;

	public ParticleSystem rainbow;

	private Vector3 startVector;

	private int state;

	public Vector3 targetLocalPosition;

	public Vector3 nextTargetPosition;

	private bool startedParticles;

	private Vector3 originalLocalPosition;

	private void Awake()
	{
		_transform = transform;
		startVector = _transform.localPosition;
	}

	private void Start()
	{
		startLocalPosition = _transform.localPosition;
		originalLocalPosition = startLocalPosition;
	}

	private void Update()
	{
		if (state == 0)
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
				// The first arrival turns toward nextTargetPosition; later arrivals here also head
				// out again, taking duration1 (3 s) outward and duration2 (2 s) back.
				startLocalPosition = _transform.localPosition;
				targetLocalPosition = nextTargetPosition;
				state++;
				timer = 0f;
				timerLegacy = duration1;
				// Particles start on the first arrival only.
				if (!startedParticles)
				{
					rainbow.Play();
					startedParticles = true;
				}
			}
		}
		else if (state == 1)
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
				// Swapping start and target sends the star back along the same line.
				Vector3 temp = startLocalPosition;
				startLocalPosition = targetLocalPosition;
				targetLocalPosition = temp;
				state = 0;
				timerLegacy = duration2;
				timer = 0f;
			}
		}
	}
}
