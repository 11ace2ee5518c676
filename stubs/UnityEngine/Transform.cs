// Stands in for UnityEngine.Transform, and for the scene: there is no scene file, so Find makes each
// missing node on demand (active, blank, identity local transform), and GetChild(0) on such a node
// with no children makes one blank inactive child, the template the scene would hold for a pool.
// On any other node (a pool's template or a copy of it) that child is the object's content, and
// starts active.
// Placeholder body: when Find makes a node named "BodyBoxCols" it also makes one child "Body" with a
// BoxCollider2D of size (100,100), offset (0,50): the body box of a placeholder model whose
// placeholder sprite is 100x100 with a bottom pivot, so the characters' hit tests have a body.
// Placeholder pools: the two pools that the game checks for a template before it takes one
// (InstantGameObjMgr: "DamageTexts", "HpBars") hold their blank template from the start.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return _parent; }
			// Moves this node under the parent (last child), keeping its local values.
			set
			{
				if ((object)_parent == (object)value)
					return;
				AttachTo(value);
				Engine.RefreshSubtree(_gameObject);
			}
		}

		internal void AttachTo(Transform parent)
		{
			if ((object)_parent != null)
				_parent._children.Remove(this);
			else
				Engine.RemoveRoot(_gameObject);
			_parent = parent;
			if ((object)parent != null)
				parent._children.Add(this);
			else
				Engine.AddRoot(_gameObject);
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index == 0 && _children.Count == 0)
			{
				GameObject template = new GameObject("Template", false);
				template._activeSelf = !_gameObject._madeByFind;
				template._isAutoTemplate = _gameObject._madeByFind;
				template._transform._parent = this;
				_children.Add(template._transform);
				return template._transform;
			}
			if (index < 0 || index >= _children.Count)
				throw new UnityException("Transform child out of bounds");
			return _children[index];
		}

		/// <summary>Follows a '/'-separated path of child names; each missing node is made.</summary>
		public Transform Find(string n)
		{
			if (n.Length == 0)
				return this;
			Transform cur = this;
			string[] segs = n.Split('/');
			for (int i = 0; i < segs.Length; i++)
			{
				Transform next = cur.FindChild(segs[i]);
				if ((object)next == null)
					next = cur.MakeChild(segs[i]);
				cur = next;
			}
			return cur;
		}

		/// <summary>Stand-in only: the same lookup as Find without making anything; null when absent.</summary>
		public Transform TryFind(string path)
		{
			if (path.Length == 0)
				return this;
			Transform cur = this;
			string[] segs = path.Split('/');
			for (int i = 0; i < segs.Length && (object)cur != null; i++)
				cur = cur.FindChild(segs[i]);
			return cur;
		}

		Transform FindChild(string name)
		{
			for (int i = 0; i < _children.Count; i++)
			{
				if (_children[i]._gameObject.name == name)
					return _children[i];
			}
			return null;
		}

		Transform MakeChild(string name)
		{
			GameObject go = new GameObject(name, false);
			go._madeByFind = true;
			go._transform._parent = this;
			_children.Add(go._transform);
			if (name == "BodyBoxCols")
			{
				Transform body = go._transform.MakeChild("Body");
				BoxCollider2D col = body._gameObject.AddComponent<BoxCollider2D>();
				col.size = new Vector2(100f, 100f);
				col.offset = new Vector2(0f, 50f);
			}
			if (name == "DamageTexts" || name == "HpBars")
				go._transform.GetChild(0);
			return go._transform;
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get
			{
				if ((object)_parent == null)
					return _localPosition;
				return _parent.position + _parent.rotation * Scale(_parent.lossyScale, _localPosition);
			}
			set
			{
				if ((object)_parent == null)
				{
					_localPosition = value;
					return;
				}
				Vector3 v = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				Vector3 s = _parent.lossyScale;
				_localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get
			{
				if ((object)_parent == null)
					return _localRotation;
				return _parent.rotation * _localRotation;
			}
			set
			{
				if ((object)_parent == null)
					_localRotation = value;
				else
					_localRotation = Quaternion.Inverse(_parent.rotation) * value;
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				if ((object)_parent == null)
					return _localScale;
				return Scale(_parent.lossyScale, _localScale);
			}
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}
}
