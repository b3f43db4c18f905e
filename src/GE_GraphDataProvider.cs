/*
 * Holds values for graphing. DataSet caches the sum of its points' values in total when it is
 * constructed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DataPoint
{
	public float value;
	public Color displayColor = Color.black;
	public DataPoint(float _value)
	{
		value = _value;
	}
	public DataPoint(float _value, Color _color)
	{
		value = _value;
		displayColor = _color;
	}

	public DataPoint(float _value, string _color)
	{
		value = _value;
	}
}

public class DataSet
{
	public List<DataPoint> points;
	public float			total;

	public DataSet(List<DataPoint> _points)
	{
		points = _points;
		// Total is calculated only here and in explicit calls, so after changing points you must
		// call CalculateTotal again. An empty list gives 0.
		CalculateTotal();
	}

	public void	CalculateTotal()
	{
		float	t = 0;
		foreach (DataPoint point in points)
		{
			t += point.value;
		}
		total = t;
	}
}
