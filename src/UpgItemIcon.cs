/*
 * Upgrade-item icon widget cloned from a lazily cached prefab. Create clones, names, scales and
 * sets the depth of the icon, registers it for UI events, clears it, and then removes the button's
 * tween target. SetIcon shows only the sprite named after the UpgItemId and blanks the bottom
 * label, and UpgItemId.Invalid shows no sprite. The other setters toggle or fill named children.
 * _spItemType and _useType keep the last values passed in.
 */
using UnityEngine;
using System;

public class UpgItemIcon : MonoBehaviour {
	public enum UseType {
		Use,
		NotUse,
		Hide,
	}

	/*****************************************************
	 * public function
	 * **************************************************/
	public static UpgItemIcon Create(Transform parent, string goName, float scale = 1f, int baseDepth = 0)
	{
		// The prefab is looked up on the first Create only and reused afterwards.
		if (_prefabGo == null) {
			Transform prefabTr = MainFrame._uiRootTr.Find("UI/Prefabs/Icons/UpgItemIcon");
			_prefabGo = prefabTr.gameObject;
		}
		GameObject createGameObject = GameObject.Instantiate(_prefabGo, parent);
		Transform createTr = createGameObject.transform;
		UpgItemIcon upgItemIcon = createGameObject.GetComponent<UpgItemIcon>();
		createGameObject.name = goName;
		createTr.localScale = new Vector3(scale, scale, 1.0f);
		Util.ApplyBaseDepth(createTr, baseDepth);
		Util.RegisterUiEventHandler(createTr);
		upgItemIcon.Clear();
		// With no tween target, the UIButton's state tweens have no object to act on.
		createGameObject.GetComponent<UIButton>().tweenTarget = null;

		return upgItemIcon;
	}
	public static void Destroy(UpgItemIcon upgItemIcon)
	{
		GameObject.Destroy(upgItemIcon.gameObject);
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
	public void Clear() {
		// UpgItemId.Invalid is the "no item" value and leaves every sprite hidden.
		SetIcon(UpgItemId.Invalid);
		SetUse(UseType.Hide);
		SetTopLabel(String.Empty);
		SetUpgradeLv(0);
		SetBtFieldDesc(null);
	}
	public void SetIcon(UpgItemId spItemType) {
		_spItemType = spItemType;

		/* hide all */
		Transform spritesTr = transform.Find("Sprites");
		for (int i = 0; i < spritesTr.childCount; ++i) {
			spritesTr.GetChild(i).gameObject.SetActive(false);
		}
		/* show */
		if (spItemType != UpgItemId.Invalid) {
			// Sprite children are named after enum members, so the id's ToString must match a
			// child name; otherwise Find returns null and the call throws.
			spritesTr.Find(spItemType.ToString()).gameObject.SetActive(true);
		}

		/* label */
		UILabel label = transform.Find("BottomLabel").GetComponent<UILabel>();
		// Every SetIcon call wipes the bottom label text.
		label.text = String.Empty;
	}
	public void SetUse(UseType useType)
	{
		_useType = useType;
		// Only Use shows the marker; NotUse and Hide both hide it.
		transform.Find("Use").gameObject.SetActive((useType == UseType.Use));
	}
	public void SetTopLabel(string str)
	{
		transform.Find("TopLabel").GetComponent<UILabel>().text = str;
	}
	public void SetUpgradeLv(int upgLv)
	{
		UILabel label = transform.Find("UpgLv").GetComponent<UILabel>();
		// Level 3 shows "Lv.3"; 0 or below leaves the label blank.
		if (upgLv > 0) {
			label.text = String.Format("Lv.{0}", upgLv);
		} else {
			label.text = String.Empty;
		}
	}
	public void SetBtFieldDesc(string desc)
	{
		Transform descTr = transform.Find("BtFieldDesc");
		// A null or empty description hides the object rather than showing an empty label.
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
	public UpgItemId _spItemType = UpgItemId.Invalid;
	public UseType _useType = UseType.Hide;

	/// <summary>
	/// Shared by all instances and filled on the first Create.
	/// </summary>
	static GameObject _prefabGo = null;
}
