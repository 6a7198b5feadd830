/*
 * Shows the clear screen with up to three stars: all start unlit, then each earned star lights and
 * animates in turn.
 */
using UnityEngine;
public class SuccessViewController : MonoBehaviour
{
    private GameObject star1;
    private GameObject star2;
    private GameObject star3;
    private GameObject nextButton;
    // Use this for initialization
    void Awake()
    {
        star1 = transform.FindChild("Stars/Star1").gameObject;
        star2 = transform.FindChild("Stars/Star2").gameObject;
        star3 = transform.FindChild("Stars/Star3").gameObject;
    }

    public void Deploy(int starCount)
    {
        // Activated first, so an inactive view runs Awake and finds its stars before they are
        // used.
        gameObject.SetActive(true);

        star1.GetComponent<UISprite>().spriteName = "clear_star1_off";
        star2.GetComponent<UISprite>().spriteName = "clear_star2_off";
        star3.GetComponent<UISprite>().spriteName = "clear_star3_off";
        // Stars light 0.4 s apart: a count of 2 lights star 1 at 0.4 s and star 2 at 0.8 s, zero
        // leaves all three off, and counts above 3 light all three.
        if (starCount >= 1)
        {
            DelayTask.Request(() =>
            {
                star1.GetComponent<UISprite>().spriteName = "clear_star1";
                star1.GetComponent<Animator>().SetTrigger("change");
            }, 0.4f);
        }
        if (starCount >= 2)
        {
            DelayTask.Request(() =>
            {
                star2.GetComponent<UISprite>().spriteName = "clear_star2";
                star2.GetComponent<Animator>().SetTrigger("change");
            }, 0.8f);
        }
        if (starCount >= 3)
        {
            DelayTask.Request(() =>
            {
                star3.GetComponent<UISprite>().spriteName = "clear_star3";
                star3.GetComponent<Animator>().SetTrigger("change");
            }, 1.2f);
        }
    }
}
