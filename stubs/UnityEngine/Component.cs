// Stands in for UnityEngine.Component, Behaviour, MonoBehaviour and Coroutine. The engine calls the
// message methods (Awake, Start, Update, OnEnable, OnDisable, ...) by reflection, see Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject._transform; }
		}

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public bool TryGetComponent<T>(out T component)
		{
			return _gameObject.TryGetComponent<T>(out component);
		}

		/// <summary>Self, then descendants, active ones only; never adds.</summary>
		public T GetComponentInChildren<T>()
		{
			return FindInChildren<T>(transform);
		}

		static T FindInChildren<T>(Transform tr)
		{
			if (!tr._gameObject.activeInHierarchy)
				return default(T);
			T found;
			if (tr._gameObject.TryGetComponent<T>(out found))
				return found;
			for (int i = 0; i < tr._children.Count; i++)
			{
				found = FindInChildren<T>(tr._children[i]);
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Engine.RefreshBehaviour(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _startQueued;
		// OnEnable has been sent and OnDisable not yet: enabled and active in the hierarchy.
		internal bool _isLive;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			if (Engine.AdvanceCoroutine(co))
				Engine.AddCoroutine(co);
			return co;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}
	}
}
