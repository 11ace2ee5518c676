/*
 * Holds no state; its constructor and private Update are empty.
 */
using UnityEngine;

public class LocCaution
{
	public LocCaution()
	{
	}

	private void Update()
	{
	}
}
