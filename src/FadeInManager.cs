/*
 * Builds a hidden covering mask under a root view with a FadeIn prefab instance inside it, shows
 * the mask on Begin, and destroys the mask when the fade's TweenAlpha finishes. Initialize must
 * run before Begin, since Begin uses the mask it creates.
 */
using UnityEngine;
using GameKit;

public class FadeInManager
{
	private GameObject fadeinPanel;
	
	public FadeInManager()
	{
		
	}
	
	public void Initialize(GameObject rootView)
	{
		GKUIPrefabService gKUIService = ServiceUtil.Service<GKUIPrefabService> ();
		GameObject gKUICoveredUI = gKUIService.GKUIPrefab ("GKUICoveredUI");
		GameObjectService gService = ServiceUtil.Service<GameObjectService>();
		GameObject mask = gService.CreateGameObject (gKUICoveredUI, rootView);
		fadeinPanel = mask;
		fadeinPanel.SetActive(false);

		GameObject gAnimation = gKUIService.GKUIPrefab ("FadeIn");
		GameObject animation = gService.CreateGameObject (gAnimation, mask);

		TweenAlpha tween = animation.GetComponent<TweenAlpha> ();
		tween.AddOnFinished (completion);
	}

	public void Begin()
	{
		fadeinPanel.SetActive (true);
	}


	
	public void completion()
	{
		if (fadeinPanel != null) {
			Object.Destroy(fadeinPanel);
		}		
	}
	
}
