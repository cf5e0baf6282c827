/*
 * Static helpers built on UnityEngine.Random and Camera.main: world-to-canvas mapping, uniform and
 * weighted random integers, list shuffling, number-to-text formatting, and DateTime round-tripping
 * through a numeric string.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UsefulFunction
{
	/// <summary>
	/// Maps through the main camera's 0..1 viewport space and shifts the result so (0,0) is the
	/// canvas centre. Viewport (0.75, 0.5) at 1920x1080 gives (480, 0). Throws
	/// NullReferenceException if no camera is tagged MainCamera.
	/// </summary>
	public static Vector2 WorldPosToCanvasPos(Vector3 _worldPos, Vector2 _referenceResolution)
	{
		Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(_worldPos);
		return new Vector2(ViewportPosition.x * _referenceResolution.x - (_referenceResolution.x *0.5f),
		                   ViewportPosition.y * _referenceResolution.y - (_referenceResolution.y *0.5f));
	}

	/// <summary>
	/// Both bounds are inclusive: (2, 4) builds {2, 3, 4}, shuffles it, then picks one entry
	/// uniformly. If _max &lt; _min the list is empty and indexing it throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static int RandomInt(int _min, int _max)
	{
		List<int> intList = new List<int>();
		for(int countX = 0; countX < _max - _min + 1; countX ++)
		{
			intList.Add(countX + _min);
		}

		List<int> tempIntList = new List<int>();

		while(intList.Count > 0)
		{
			int index = Random.Range(0, intList.Count);
			tempIntList.Add(intList[index]);
			intList.RemoveAt(index);
		}
		int result = Random.Range(0, tempIntList.Count);
		return tempIntList[result];
	}

	/// <summary>
	/// Weighted pick over a shuffled copy; the shuffle does not change the odds. With values {7, 8}
	/// and weights {1, 3}, result is 0..3 and 8 wins three times in four. _weight must be at least
	/// as long as _intList. A total weight of 0 returns 0.
	/// </summary>
	public static int RandomInt(int[] _intList, int[] _weight)
	{
		List<int> intList = new List<int>(_intList);
		List<int> weight = new List<int>(_weight);

		List<int> tempIntList = new List<int>();
		List<int> tempWeight = new List<int>();

		while(intList.Count > 0)
		{
			int index = Random.Range(0, intList.Count);
			tempIntList.Add(intList[index]);
			tempWeight.Add(weight[index]);
			intList.RemoveAt(index);
			weight.RemoveAt(index);
		}

		int totalWeight = 0;
		foreach(int _weigh in tempWeight)
		{
			totalWeight += _weigh;
		}

		int result = Random.Range(0, totalWeight);
		int countWeight = 0;

		for(int countX = 0 ; countX < tempIntList.Count; countX ++)
		{
			countWeight += tempWeight[countX];
			if(result < countWeight)
			{
				return tempIntList[countX];
			}

		}

		return 0;
	}

	/// <summary>
	/// Same weighted pick as the array overload, taking lists; the inputs are copied, not modified.
	/// </summary>
	public static int RandomInt(List<int> _intList, List<int> _weight)
	{
		List<int> intList = new List<int>(_intList);
		List<int> weight = new List<int>(_weight);

		List<int> tempIntList = new List<int>();
		List<int> tempWeight = new List<int>();

		while(intList.Count > 0)
		{
			int index = Random.Range(0, intList.Count);
			tempIntList.Add(intList[index]);
			tempWeight.Add(weight[index]);
			intList.RemoveAt(index);
			weight.RemoveAt(index);
		}

		int totalWeight = 0;
		foreach(int _weigh in tempWeight)
		{
			totalWeight += _weigh;
		}

		int result = Random.Range(0, totalWeight);
		int countWeight = 0;

		for(int countX = 0 ; countX < tempIntList.Count; countX ++)
		{
			countWeight += tempWeight[countX];
			if(result < countWeight)
			{
				return tempIntList[countX];
			}

		}

		return 0;
	}

	/// <summary>
	/// Returns a new shuffled list and leaves the input unchanged.
	/// </summary>
	public static List<T> shuffleList<T>(List<T> list)
	{
		List<T> tempList = new List<T>(list);
		List<T> returnedList = new List<T>();

		while(tempList.Count > 0)
		{
			int index = Random.Range(0, tempList.Count);
			returnedList.Add(tempList[index]);
			tempList.RemoveAt(index);
		}

		return returnedList;
	}


	/// <summary>
	/// Whole values drop the decimals: 3.0 gives "3", while 2.5 with "f1" gives "2.5".
	/// </summary>
	public static string FloatToString(float _value, string _floatingPoint)
	{
		int intPart = (int)_value;
		float floatingPart = _value - intPart;

		if(floatingPart == 0)
		{
			return _value.ToString("f0");
		}
		else
		{
			return _value.ToString(_floatingPoint);
		}
	}

	/// <summary>
	/// Zero gives an empty string; any other value gets the prefix. (5, "+") gives "+5" and (-3,
	/// "+") gives "+-3".
	/// </summary>
	public static string IntToString(int _value, string _prefix = "")
	{
		int value = _value;

		string valueInString = _value == 0 ? string.Empty : _prefix + value.ToString(); 

		return valueInString;
	}


    #region NEW TIMER SYSTEM
    /// <summary>
    /// Encodes _time as UTC.
    /// </summary>
    public static string DateTimeToString(System.DateTime _time)
    {
        return _time.ToUniversalTime().ToBinary().ToString();
    }

    /// <summary>
    /// Reverses DateTimeToString. The binary form carries the UTC kind, so the result is a UTC
    /// DateTime. Non-numeric text makes Convert.ToInt64 throw FormatException.
    /// </summary>
    public static System.DateTime DateTimeFromString(string _time)
    {
        return System.DateTime.FromBinary(System.Convert.ToInt64(_time));
    }
    #endregion
}
