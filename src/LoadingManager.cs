/*
 * Shows a loading overlay. BeginLoadingWithLabel instantiates the covering mask under the root
 * view with a loading label inside that blinks every 0.2 seconds, and EndLoadingWithLabel destroys
 * the mask and the label with it.
 */
using UnityEngine;
using GameKit;

public class LoadingManager
{

	private GameObject loadingPanel;

	public LoadingManager()
	{

	}


	public void BeginLoadingWithLabel(GameObject rootView)
	{
		GKUIPrefabService gKUIService = ServiceUtil.Service<GKUIPrefabService> ();
		GameObject gKUICoveredUI = gKUIService.GKUIPrefab ("GKUICoveredUI");
		GameObjectService gService = ServiceUtil.Service<GameObjectService>();
		GameObject mask = gService.CreateGameObject (gKUICoveredUI, rootView);
		loadingPanel = mask;
		
		

		GameObject gLoadingLabel = gKUIService.GKUIPrefab ("GKUILoadingLabel");
		GameObject loadingLabel = gService.CreateGameObject (gLoadingLabel, mask);

		BlinkLabelFunction blink = loadingLabel.GetComponent<BlinkLabelFunction> ();
		blink.StartAnimating (0.2f);
	}

	public void EndLoadingWithLabel()
	{
		if (loadingPanel != null) {
			Object.Destroy(loadingPanel);
		}
	}
}
