/*
 * Pools UI objects kept as children of a node under "Battle" in the UI root. Init hides every
 * existing child and can apply a base depth to each. RequireRes hands out the first inactive child
 * and clones child 0 when every child is in use; ReturnRes hides the object again so it can be
 * handed out later. Init must run first, because the other two use the parent it finds.
 */
using UnityEngine;

public class BtResources {

	private Transform _resParentTr;

	public BtResources() {
	}
	
	public void Init(string parentPathFromBattle, int baseDepth = int.MinValue) {
		this._resParentTr = MainFrame._uiRootTr.Find("Battle/" + parentPathFromBattle);

		for (int i = 0; i < this._resParentTr.childCount; i++) {
			Transform tr = this._resParentTr.GetChild(i);

			if (baseDepth != int.MinValue)
				Util.ApplyBaseDepth(tr, baseDepth);

			tr.gameObject.SetActive(false);
		}
	}
	
	public Transform RequireRes() {
		Transform tr = null;
		for (int i = 0; i < this._resParentTr.childCount; i++) {
			if (!this._resParentTr.GetChild(i).gameObject.activeSelf) {
				tr = this._resParentTr.GetChild(i);

				break;
			}
		}

		if (tr == null) {
			// Cloning child 0 under the same parent grows the pool by one, so the node needs at
			// least one child to start with.
			GameObject resObj = Object.Instantiate(this._resParentTr.GetChild(0).gameObject, this._resParentTr);
			resObj.SetActive(false);

			tr = resObj.transform;
		}

		Util.Assert(!tr.gameObject.activeSelf);
		tr.gameObject.SetActive(true);

		return tr;
	}
	
	public void ReturnRes(Transform tr) {
		tr.gameObject.SetActive(false);
	}

}
