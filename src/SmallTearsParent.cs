/*
 * Listens for NoderMain's move-out event while alive and answers it by adding a
 * MoveNodeOutOfScreen component to its own object.
 */
using UnityEngine;

public class SmallTearsParent : MonoBehaviour
{
	private void Start()
	{
		NoderMain.OnMoveNodesToOutsideScreen += OnMoveOutsideScreen;
	}

	private void OnMoveOutsideScreen()
	{
		gameObject.AddComponent<MoveNodeOutOfScreen>();
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		NoderMain.OnMoveNodesToOutsideScreen -= OnMoveOutsideScreen;
	}
}
