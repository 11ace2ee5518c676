/*
 * Shows and hides the achievement panel found under the title page's transform, with _isActive
 * mirroring its visibility. Init must run before Activate or Deactivate, and the close button is
 * the only click handled.
 */
using UnityEngine;

public class AchievementPage
{
	/********************************************************************/
	/* Public.															*/
	/********************************************************************/
	public bool _isActive = false;

	// Ui.
	Transform _tr;

	public AchievementPage()
	{
	}

	public void Init()
	{
		_tr = MainFrame._lobby._titlePage._tr.Find("Achievement");
		_tr.gameObject.SetActive(false);
	}

	public void Activate()
	{
		_isActive = true;
		_tr.gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		_isActive = false;
		_tr.gameObject.SetActive(false);
	}

	public void Update()
	{
	}

	public void OnClick(Transform uiButtonTr)
	{
		switch (uiButtonTr.gameObject.name)
		{
			case "Bn_CloseAchievement":
				Deactivate();
				break;

			default:
				break;
		}
	}
}
