/*
 * Builds and drives an equipment-item icon widget cloned from a shared prefab under the UI root.
 * Create looks the prefab up once, caches it in a static field, and then clones, names, scales and
 * sets the depth of the new icon. It also registers the icon for UI events and calls Clear, so
 * each new icon starts blank. Each setter finds a named child and either toggles it or sets its
 * label text. SetIcon hides every child under "Icons" and then shows the one named by the item id.
 * The public fields hold the last icon type, item id, count and use type passed in.
 */
using UnityEngine;
using System;

public class EqItemIcon : MonoBehaviour {
	public enum IconType {
		EqItem,
		Expand,
		Empty,
	}
	public enum UseType {
		Use,
		NotUse,
		Hide,
	}

	/*****************************************************
	 * public function
	 * **************************************************/
	public static EqItemIcon Create(Transform parent, string goName, float scale, int baseDepth = 0)
	{
		// The prefab is looked up only on the first Create and reused after that, so
		// MainFrame._uiRootTr must already be set by then.
		if (_prefabGo == null) {
			Transform prefabTr = MainFrame._uiRootTr.Find("UI/Prefabs/Icons/EqItemIcon");
			_prefabGo = prefabTr.gameObject;
		}
		GameObject createGameObject = GameObject.Instantiate(_prefabGo, parent);
		Transform createTr = createGameObject.transform;
		EqItemIcon eqItemIcon = createGameObject.GetComponent<EqItemIcon>();
		createGameObject.name = goName;
		// The z scale stays 1, so only the 2D size changes; for example, a scale of 0.5 gives
		// (0.5, 0.5, 1).
		createTr.localScale = new Vector3(scale, scale, 1.0f);
		Util.ApplyBaseDepth(createTr, baseDepth);
		Util.RegisterUiEventHandler(createTr);
		// Clear replaces whatever state the prefab was saved with.
		eqItemIcon.Clear();

		return eqItemIcon;
	}
	public static void Destroy(EqItemIcon eqItemIcon)
	{
		GameObject.Destroy(eqItemIcon.gameObject);
	}

	/*****************************************************
	 * mono function
	 * **************************************************/
	void Start () {
	}
	
	void Update () {
	}

	/*****************************************************
	 * event handler
	 * **************************************************/

	/*****************************************************
	 * private function
	 * **************************************************/

	/*****************************************************
	 * public function
	 * **************************************************/
	public void SetActive(bool isActive) {
		transform.gameObject.SetActive(isActive);
	}
	public void SetLocalPos(Vector3 localPos) {
		transform.localPosition = localPos;
	}
	/// <summary>
	/// Resets to the blank state: no icon, use marker hidden, unlocked, count and level labels
	/// empty, and description hidden.
	/// </summary>
	public void Clear() {
		SetIcon(IconType.Empty);
		SetUse(UseType.Hide);
		SetLock(false);
		SetCnt(0);
		SetUpgradeLv(0);
		SetBtFieldDesc(null);
	}
	public void SetIcon(IconType iconType, string itemId = null)
	{
		_iconType = iconType;
		// A null id is stored as an empty string, so _itemId never holds null.
		_itemId = (itemId == null) ? String.Empty : itemId;

		/* hide all */
		Transform iconsTr = transform.Find("Icons");
		// Every child is hidden first, so only one icon is visible at a time even when the type
		// changes.
		for (int i = 0; i < iconsTr.childCount; ++i) {
			iconsTr.GetChild(i).gameObject.SetActive(false);
		}
		/* show */
		if (iconType == IconType.EqItem) {
			// For EqItem, the item id must name a child of "Icons". An id with no matching child
			// makes Find return null, and the call throws.
			iconsTr.Find(itemId).gameObject.SetActive(true);
		} else if (iconType == IconType.Expand) {
			iconsTr.Find("Expand").gameObject.SetActive(true);
		} else if (iconType == IconType.Empty) {
			/* pass */
		} else {
			Util.Assert(false);
		}
	}
	public void SetUse(UseType useType)
	{
		_useType = useType;
		// Only Use shows the marker; NotUse and Hide both hide it, while _useType still records
		// which value was passed.
		if (useType == UseType.Use) {
			transform.Find("Use").gameObject.SetActive(true);
		} else {
			transform.Find("Use").gameObject.SetActive(false);
		}
	}
	public void SetUnlock(bool isUnlocked)
	{
		// Inverted wrapper, so callers can pass an "unlocked" flag.
		SetLock(!isUnlocked);
	}
	public void SetLock(bool isLocked)
	{
		transform.Find("Lock").gameObject.SetActive(isLocked);
	}
	public void SetCnt(int cnt)
	{
		_cnt = cnt;
		UILabel label = transform.Find("Cnt").GetComponent<UILabel>();
		// A count of zero or less blanks the label; a count of 3 shows "x3".
		if (cnt > 0) {
			label.text = String.Format("x{0}", cnt);
		} else {
			label.text = String.Empty;
		}
	}
	public void SetUpgradeLv(int upgLv)
	{
		UILabel label = transform.Find("UpgLv").GetComponent<UILabel>();
		// An upgrade level of 2 shows "Lv.2"; 0 or below leaves the label empty.
		if (upgLv > 0) {
			label.text = String.Format("Lv.{0}", upgLv);
		} else {
			label.text = String.Empty;
		}
	}
	public void SetBtFieldDesc(string desc)
	{
		Transform descTr = transform.Find("BtFieldDesc");
		// A null or empty description hides the whole object rather than showing an empty label.
		if (desc != null && desc.Length > 0) {
			descTr.gameObject.SetActive(true);
			descTr.GetComponent<UILabel>().text = desc;
		} else {
			descTr.gameObject.SetActive(false);
		}
	}

	/*****************************************************
	 * variable
	 * **************************************************/
	public IconType _iconType = IconType.Empty;
	public string _itemId = String.Empty;
	public int	_cnt = 0;
	public UseType _useType = UseType.Hide;

	/// <summary>
	/// Shared by all instances and filled lazily by Create.
	/// </summary>
	static GameObject _prefabGo = null;
}
