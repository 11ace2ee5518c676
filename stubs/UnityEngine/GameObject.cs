// Stands in for UnityEngine.GameObject. GetComponent adds a missing concrete component (there is no
// scene to hold it) as if the scene had held it since it loaded: it is sent no Awake or OnEnable then,
// unless its object was switched on since it was made (a pool's template), when the two are sent late.
// Find makes a missing root (see Transform.cs for the scene made on demand).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform _transform;
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		// A blank child made by GetChild(0) on an empty node; its clones start active.
		internal bool _isAutoTemplate;
		// Made by Transform.Find for a node the scene would hold.
		internal bool _madeByFind;
		// Went from inactive to active in the hierarchy after it was made.
		internal bool _activatedInPlay;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool isSceneRoot)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (isSceneRoot)
				Engine.AddRoot(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf)
					return false;
				Transform parent = _transform._parent;
				return (object)parent == null || parent._gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Engine.RefreshSubtree(this);
		}

		public T GetComponent<T>()
		{
			T found;
			if (TryGetComponent<T>(out found))
				return found;
			Type t = typeof(T);
			if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
				return (T)(object)AddComponent(t, !_activatedInPlay);
			return default(T);
		}

		public bool TryGetComponent<T>(out T component)
		{
			for (int i = 0; i < _components.Count; i++)
			{
				if (_components[i] is T)
				{
					component = (T)(object)_components[i];
					return true;
				}
			}
			component = default(T);
			return false;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type t, bool heldSinceSceneLoad = false)
		{
			Component comp = (Component)Activator.CreateInstance(t, true);
			comp._gameObject = this;
			_components.Add(comp);
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
				Engine.RefreshBehaviour(mb, heldSinceSceneLoad);
			return comp;
		}

		public T GetComponentInChildren<T>()
		{
			return _transform.GetComponentInChildren<T>();
		}

		/// <summary>The scene root with this name; a missing one is made.</summary>
		public static GameObject Find(string name)
		{
			IList<GameObject> roots = Engine.roots;
			for (int i = 0; i < roots.Count; i++)
			{
				if (roots[i].name == name)
					return roots[i];
			}
			return new GameObject(name);
		}
	}
}
