/*
 * Animates one falling drop: it stretches from flat to a random height, shrinks its cylinder away,
 * rounds into a 0.09 sphere and falls toward y −230, each stage eased on a smootherstep curve.
 * When the cylinder is gone it spawns a fresh SmallTear under the same parent, so drops keep
 * coming. The move-out event ends that chain: a drop still stretching removes this script when its
 * stretch ends, and drops past the cylinder stage leave their parent.
 */
using UnityEngine;

public class SmallTear : MonoBehaviour
{
	private Transform _transform;

	private float timerLegacy = 3f;

	private Color startColor = new Color(1f, 0.3993f, 0f);

	private Color endColor = Color.blue;

	private Color currentColor = new Color(1f, 0.3993f, 0f);

	public float freq = 0.1337f;

	private float exFlashDuration = 17f;

	private float timer;

	private Vector3 originalLocalScale;

	private Vector3 startVector;

	public Transform cylinder;

	private Vector3 cylinderStart;

	private Vector3 startScaling = new Vector3(0.09f, 0f, 0.09f);

	private Vector3 startLerpScaling = new Vector3(0.09f, 0.2f, 0.09f);

	private Vector3 sphereForm = new Vector3(0.09f, 0.09f, 0.09f);

	private int tearState;

	private Vector3 originalLocalPosition;

	private Vector3 endLolcalPosition;

	private float currentTime;

	private bool hasResetMaterials;

	private Material modelMaterialInstance;

	private bool changeColor;

	private float fallTimer;

	private float fallTimerLegacy = 10f;

	private bool moveOutSideScreen;

	private void Awake()
	{
	}

	private void OnMoveOutsideScreen()
	{
		moveOutSideScreen = true;
		// Drops past the cylinder stage are detached and keep their world position.
		if (tearState > 1)
		{
			transform.parent = null;
		}
	}

	private void Start()
	{
		NoderMain.OnMoveNodesToOutsideScreen += OnMoveOutsideScreen;
		_transform = transform;
		originalLocalScale = _transform.localScale;
		// Stretch height and stretch time are random per drop, 0.09 to 0.2 and 1 to 3 s.
		startLerpScaling.y = Random.Range(0.09f, 0.2f);
		_transform.localScale = startVector = startScaling;
		cylinderStart = cylinder.localScale;
		timerLegacy = Random.Range(1f, 3f);
		modelMaterialInstance = Object.Instantiate(gameObject.GetComponentInChildren<Renderer>().material);
		foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
		{
			r.material = modelMaterialInstance;
		}
		currentColor = modelMaterialInstance.GetColor("_BaseColor");
		startColor = currentColor;
	}

	private void Update()
	{
		if (tearState == 0)
		{
			if (timer <= timerLegacy)
			{
				float t = timer / timerLegacy;
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				_transform.localScale = Vector3.Lerp(startVector, startLerpScaling, t);
				timer += Time.deltaTime;
			}
			else if (!moveOutSideScreen)
			{
				tearState++;
				timer = 0f;
				timerLegacy = 0.25f;
				timerLegacy = Random.Range(0.25f, 0.4f);
				originalLocalPosition = _transform.localPosition;
				endLolcalPosition = new Vector3(_transform.localPosition.x, -230f, _transform.localPosition.z);
			}
			else
			{
				Object.Destroy(this);
			}
		}
		else if (tearState == 1)
		{
			if (timer <= timerLegacy)
			{
				float t = timer / timerLegacy;
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				// The cylinder flattens to zero height while its x and z scales go to 1.
				cylinder.localScale = Vector3.Lerp(cylinderStart, new Vector3(1f, 0f, 1f), t);
				timer += Time.deltaTime;
			}
			else
			{
				Object.Destroy(cylinder.gameObject);
				tearState++;
				timerLegacy = 1f;
				timer = 0f;
				// The new drop starts at y 0 under the same parent; a drop without a parent spawns
				// none.
				if (_transform.parent != null)
				{
					GameObject tear = Object.Instantiate(Resources.Load("SmallTear")) as GameObject;
					tear.transform.parent = _transform.parent;
					tear.transform.localPosition = new Vector3(_transform.localPosition.x, 0f, _transform.localPosition.z);
				}
			}
		}
		else if (tearState == 2)
		{
			if (timer <= timerLegacy)
			{
				float t = timer / timerLegacy;
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				_transform.localScale = Vector3.Lerp(startLerpScaling, sphereForm, t);
				timer += Time.deltaTime;
			}
			else
			{
				tearState++;
				timer = 0f;
				// A 17 s hold, after which the script removes itself.
				timerLegacy = 17f;
				changeColor = true;
			}
		}
		else if (timer <= timerLegacy)
		{
			float t = timer / timerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			timer += Time.deltaTime;
		}
		else
		{
			tearState++;
			Object.Destroy(this);
		}
		if (tearState > 0)
		{
			// Each frame lerps from the current position toward y −230 by the eased fall fraction,
			// so the drop speeds up as fallTimer grows; at 3 s, 0.3 of 10, the fraction is about
			// 0.16 and the whole object is destroyed.
			float t = fallTimer / fallTimerLegacy;
			t = t * t * t * (t * (6f * t - 15f) + 10f);
			_transform.localPosition = Vector3.Lerp(new Vector3(_transform.localPosition.x, _transform.localPosition.y, originalLocalPosition.z), new Vector3(_transform.localPosition.x, endLolcalPosition.y, _transform.localPosition.z), t);
			fallTimer += Time.deltaTime;
		}
		if (fallTimer >= fallTimerLegacy * 0.3f)
		{
			Object.Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		NoderMain.OnMoveNodesToOutsideScreen -= OnMoveOutsideScreen;
	}
}
