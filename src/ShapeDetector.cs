using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ShapeDetector : MonoBehaviour
{
	public event System.Action<string> OnFigureFinished;

	/// <summary>
	/// Index is the angle sector counted anticlockwise from +x; value is the numpad digit for that
	/// way, so 0 (right) gives 6 and 2 (up) gives 8.
	/// </summary>
	private static readonly int[] DirectionMap = new int[] { 6, 9, 8, 7, 4, 1, 2, 3 };

	public AudioClip[] PencilMarks;

	private string _lineCode;
	private Vector2 _anchorPosition;
	private int _currentDirection;
	private float _minDistanceSquared;

	private AudioSource _audioSource;

	private void Start()
	{
		// Threshold is a tenth of screen height, squared so it compares with GetDistanceSquared
		// without a root; 1080 high gives 108 px, 11664.
		_minDistanceSquared = Screen.height / 10f * (Screen.height / 10f);
		_audioSource = GetComponent<AudioSource>();
	}

	private void Update()
	{
		if (Input.touchCount == 0)
			return;

		if (Input.touches[0].phase == TouchPhase.Began)
		{
			// start new code
			_currentDirection = 5;
			_anchorPosition = Input.touches[0].position;
			_lineCode = string.Empty;
		}
		else if (Input.touches[0].phase == TouchPhase.Moved)
		{
			// checking previous stroke direction
			int newDirection = GetDirection(_anchorPosition, Input.touches[0].position, _currentDirection);

			// same direction just update anchor position
			if (newDirection == _currentDirection)
			{
				_anchorPosition = Input.touches[0].position;
			}
			// changed direction and greater than limit update anchor position and add sub code
			else if (GetDistanceSquared(_anchorPosition, Input.touches[0].position) > _minDistanceSquared)
			{
				_anchorPosition = Input.touches[0].position;

				// adding code of previous stroke
				if (_currentDirection != 5)
					_lineCode = string.Format("{0}{1}", _lineCode, _currentDirection);

				// Throws if PencilMarks is empty or unset.
				_audioSource.PlayOneShot(PencilMarks[Random.Range(0, PencilMarks.Length)]);

				// update the new stroke direction
				_currentDirection = newDirection;
			}
		}
		else if (Input.touches[0].phase == TouchPhase.Ended)
		{
			// adding the last stroke code
			_lineCode = string.Format("{0}{1}", _lineCode, _currentDirection);

			// draw finished return the code
			if (OnFigureFinished != null)
				OnFigureFinished(_lineCode);
		}
	}

	private static int GetDirection(Vector2 previous, Vector2 current, int currentDirection)
	{
		float angle = Mathf.Atan2(current.y - previous.y, current.x - previous.x);
		// Nearest of eight 45-degree sectors; adding 8 keeps negative angles in range, so -90
		// degrees gives -2+8=6, down.
		int nearestSector = (Mathf.RoundToInt(angle / (2 * Mathf.PI) * 8) + 8) % 8;

		// calculates the direction code
		int directionCode;

		// direction have not decided so we will guess it
		if (currentDirection == 5)
		{
			// Undecided stroke snaps to the nearest sector.
			directionCode = nearestSector;
		}
		// direction is straight up, down, right or left
		else if (currentDirection % 2 == 0)
		{
			// Even digits are straight on the numpad; the four axis sectors, 90 degrees wide, keep
			// the stroke's way while it stays within 45 degrees of it.
			directionCode = (Mathf.RoundToInt(angle / (2 * Mathf.PI) * 4) + 4) % 4 * 2;
		}
		// direction is diagonal
		else
		{
			// Shifting by 45 degrees gives the four diagonal sectors, which do the same for a
			// diagonal stroke.
			directionCode = (Mathf.RoundToInt((angle - Mathf.PI / 4) / (2 * Mathf.PI) * 4) + 4) % 4 * 2 + 1;
		}

		// a turn snaps to the nearest of all eight sectors, so straight and diagonal strokes mix
		if (DirectionMap[directionCode] != currentDirection)
			directionCode = nearestSector;

		// returns the direction code
		return DirectionMap[directionCode];
	}

	private static float GetDistanceSquared(Vector2 previous, Vector2 current)
	{
		float x = current.x - previous.x;
		float y = current.y - previous.y;
		return x * x + y * y;
	}
}
