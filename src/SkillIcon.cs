/*
 * Skill icon widget cloned from a lazily cached prefab. Create clones, names, scales and sets the
 * depth of the icon, registers it for UI events, and calls Clear. SetIcon hides every child under
 * "Sprites" and shows the one named by the skill table's icon column, where skill id 0 means no
 * icon. The level, lock and top label are separate children updated by their own setters. The last
 * skill id, level and lock state are kept in public fields.
 */
using UnityEngine;
using System;

public class SkillIcon : MonoBehaviour {
	/*****************************************************
	 * public function
	 * **************************************************/
	public static SkillIcon Create(Transform parent, string goName, float scale, int baseDepth = 0)
	{
		// The prefab is found only on the first Create and is then shared by every instance.
		if (_prefabGo == null) {
			Transform prefabTr = MainFrame._uiRootTr.Find("UI/Prefabs/Icons/SkillIcon");
			_prefabGo = prefabTr.gameObject;
		}
		GameObject createGameObject = GameObject.Instantiate(_prefabGo, parent);
		Transform createTr = createGameObject.transform;
		SkillIcon skillIcon = createGameObject.GetComponent<SkillIcon>();
		createGameObject.name = goName;
		createTr.localScale = new Vector3(scale, scale, 1.0f);
		Util.ApplyBaseDepth(createTr, baseDepth);
		Util.RegisterUiEventHandler(createTr);
		skillIcon.Clear();

		return skillIcon;
	}
	public static void Destroy(SkillIcon skillIcon)
	{
		GameObject.Destroy(skillIcon.gameObject);
	}

	/*****************************************************
	 * mono function
	 * **************************************************/
	private void Start () {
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
		// 0 and -1 are the "none" values: no sprite and an empty level label.
		SetIcon(0);
		SetLv(-1);
		SetLock(false);
		SetTopLabel(String.Empty);
	}
	public void SetIcon(int skillId) {
		_skillId = skillId;

		/* hide */
		Transform spritesTr = transform.Find("Sprites");
		for (int i = 0; i < spritesTr.childCount; ++i) {
			spritesTr.GetChild(i).gameObject.SetActive(false);
		}
		/* show */
		if (skillId != 0) {
			string iconStr = Db.GetStr(Table.Name.skill, skillId.ToString(), "icon");
			spritesTr.Find(iconStr).gameObject.SetActive(true);
		}
	}
	public void SetLv(int lv) {
		_lv = lv;
		string str = String.Empty;
		// A negative level blanks the text but keeps the object active, while level 0 still shows
		// "Lv.0".
		if (lv >= 0) {
			str = String.Format("Lv.{0}", lv);
		}
		Transform lvTr = transform.Find("Lv");
		lvTr.gameObject.SetActive(true);
		lvTr.GetComponent<UILabel>().text = str;
	}
	public void SetLock(bool isLocked)
	{
		_isLocked = isLocked;
		transform.Find("Lock").gameObject.SetActive(isLocked);
	}
	public void SetTopLabel(string text)
	{
		transform.Find("TopLabel").GetComponent<UILabel>().text = text;
	}

	/*****************************************************
	 * variable
	 * **************************************************/
	public int _skillId = 0;
	public bool _isLocked = false;
	public int _lv = -1;

	/// <summary>
	/// Shared prefab cache, filled lazily.
	/// </summary>
	static GameObject _prefabGo = null;
}
