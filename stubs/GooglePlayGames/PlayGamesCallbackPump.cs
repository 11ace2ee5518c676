// Part of the Play Games stand-in (no counterpart in the plugin): the plugin answers saved-game
// requests on a later frame, so the stand-in queues each answer here and this hidden component runs
// it from its Update on the next frame. An answer queued while answers run waits for the frame after.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
	class PlayGamesCallbackPump : MonoBehaviour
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
