// Stands in for UnityEngine.UnityException (thrown by GetChild with an index out of range).
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
