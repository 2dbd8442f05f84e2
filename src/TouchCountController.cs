/*
 * Reports the number of active touches through OnTouchCountChange whenever it differs from the
 * previous frame's count.
 */
using System;
using UnityEngine;

public class TouchCountController : MonoBehaviour
{
	public event Action<int> OnTouchCountChange;

	/// <summary>
	/// Starts at zero, so nothing fires until the first touch lands.
	/// </summary>
	private int _touchCount;

	private void Update()
	{
		if (Input.touchCount == _touchCount)
			return;

		_touchCount = Input.touchCount;

		if (OnTouchCountChange == null)
			return;

		OnTouchCountChange(_touchCount);
	}
}
