/*
 * Reads left, right and start controls by raycasting the mouse or touches onto three scene
 * objects, and exposes the result through DragDirection and StartPressed. Mouse input is read
 * first each frame, and touches only when the left mouse button isn't held. Once set, startPressed
 * never goes back to false.
 */
using UnityEngine;
public class GamePadScrollManager : MonoBehaviour
{
	public GameObject objectRight;
	public GameObject objectLeft;
	public GameObject objectStart;
	private bool startPressed;
	private Direction dragDirection;
	public Camera _camera;
	private Ray _ray;
	private RaycastHit _hit;
	public bool StartPressed => startPressed;
	public Direction DragDirection => dragDirection;
	private void Start()
	{
		dragDirection = Direction.None;
		if (_camera == null)
		{
			_camera = Camera.main;
		}
	}
	private void Update()
	{
		UpdateMouseInput();
		if (!Input.GetMouseButton(0))
		{
			UpdateTouchInput();
		}
	}
	private void UpdateMouseInput()
	{
		// After start is pressed the mouse is ignored, but UpdateTouchInput can still change
		// dragDirection.
		if (startPressed)
		{
			return;
		}
		if (Input.GetMouseButton(0))
		{
			_ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(_ray, out _hit))
			{
				if (_hit.collider.gameObject == objectRight)
				{
					dragDirection = Direction.Right;
				}
				else if (_hit.collider.gameObject == objectLeft)
				{
					dragDirection = Direction.Left;
				}
				else
				{
					if (_hit.collider.gameObject == objectStart)
					{
						startPressed = true;
					}
					dragDirection = Direction.None;
				}
			}
			else
			{
				dragDirection = Direction.None;
			}
		}
		else
		{
			dragDirection = Direction.None;
		}
	}
	/// <summary>
	/// The first touch that hits right, left or start decides the frame. Touches that hit nothing
	/// are skipped, and if no touch matches, the direction falls back to None.
	/// </summary>
	private void UpdateTouchInput()
	{
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				_ray = _camera.ScreenPointToRay(Input.GetTouch(i).position);
				if (!Physics.Raycast(_ray, out _hit))
				{
					continue;
				}
				if (_hit.collider.gameObject == objectRight)
				{
					dragDirection = Direction.Right;
					return;
				}
				if (_hit.collider.gameObject == objectLeft)
				{
					dragDirection = Direction.Left;
					return;
				}
				if (_hit.collider.gameObject == objectStart)
				{
					startPressed = true;
					return;
				}
				dragDirection = Direction.None;
			}
		}
		dragDirection = Direction.None;
	}
}
