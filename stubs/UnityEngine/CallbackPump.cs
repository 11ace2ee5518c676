// Stand-in only (no counterpart in Unity or the services): the Play Games and store stand-ins answer
// on a later frame, as the real services do, so each queues its answers on one of these hidden
// components, which runs them from its Update on the next frame. An answer queued while answers run
// waits for the frame after.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	class CallbackPump : MonoBehaviour
	{
		readonly Queue<Action> _pending = new Queue<Action>();

		public void Enqueue(Action callback)
		{
			_pending.Enqueue(callback);
		}

		void Update()
		{
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
				_pending.Dequeue()();
		}
	}
}
