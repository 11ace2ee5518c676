/*
 * Routes an Escape press to the registered button drawn on top. Each component adds its transform
 * to a static list in Start. InterlockEscapeKeyDown scans the list for active buttons, picks the
 * one whose first child sprite has the highest depth, sends it to MainFrame's click handler and
 * returns whether it did.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscapeKeyInterlocker : MonoBehaviour 
{
	static List<Transform> s_escKeyInterlockUiButtonTrList = new List<Transform>();

	public static bool InterlockEscapeKeyDown()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// No button is clicked while the waiting overlay is shown.
			if (MainFrame._commonUi.IsWaiting()) {
				return false;
			}
			Transform highestSpriteDepthTr = null;
			for (int iIdx = 0; iIdx < s_escKeyInterlockUiButtonTrList.Count; iIdx++) {
				Transform tr = s_escKeyInterlockUiButtonTrList[iIdx];
				if (!tr.gameObject.activeInHierarchy) {
					continue;
				}
				UISprite sprite = tr.GetComponentInChildren<UISprite>();
				if (sprite == null) {
					continue;
				}
				// Because the comparison is strictly greater, the earliest registered button wins
				// a depth tie.
				if (highestSpriteDepthTr == null || 
					sprite.depth > highestSpriteDepthTr.GetComponentInChildren<UISprite>().depth) {
					highestSpriteDepthTr = tr;
				}
			}
			if (highestSpriteDepthTr != null) {
				MainFrame._self.OnClick(highestSpriteDepthTr);
				return true;
			}
		}
		return false;
	}

	void Start()
	{
		Transform tr = transform;
		Util.Assert(!s_escKeyInterlockUiButtonTrList.Contains(tr));
		Util.Assert(tr.GetComponent<UIButton>() != null);
		Util.Assert(tr.GetComponentInChildren<UISprite>() != null);
		s_escKeyInterlockUiButtonTrList.Add(tr);
	}

	void Update()
	{
	}
}
