/*
 * Provides a screen-wipe transition through one static instance. WipeOut copies the finished frame
 * into a texture. WipeIn shows that texture on a plane in front of a dedicated camera and plays
 * the Wipe animation. Update hides the plane and frees the texture once the animation has played
 * through. The capture completes only at the end of its frame, so WipeIn must come after that to
 * show it.
 */
using UnityEngine;
using System.Collections;

public class WipeView : MonoBehaviour
{
    private static WipeView mInstance;

    private GameObject mBase;
    private Renderer mRenderer;
    private Camera mWipeCamera;
    private Texture2D mTexture;
    private readonly float mTextureHeight = 5f;

    void Awake()
    {
        // The most recently awakened view becomes the one the static methods use.
        mInstance = this;

        mBase = transform.FindChild("Base").gameObject;
        mRenderer = GetComponentsInChildren<MeshRenderer>(true)[0];
        mWipeCamera = GetComponentsInChildren<Camera>(true)[0];
        // Places the camera so that a plane of half-height 5 fills the view exactly: a 60 degree
        // field of view gives z = -5 / tan 30 degrees, about -8.66.
        mWipeCamera.transform.position =
            new Vector3(0, 0, -mTextureHeight / Mathf.Tan(mWipeCamera.fieldOfView / 2f * Mathf.Deg2Rad));
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public static void WipeOut()
    {
        mInstance.StartCoroutine(mInstance.captureScreen());
    }

    private IEnumerator captureScreen()
    {
        // We should only read the screen after all rendering is complete
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format
        mTexture = new Texture2D(Screen.width, Screen.height,
            TextureFormat.RGB24, false);
        mTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        mTexture.Apply();
    }

    public static void WipeIn()
    {
        // Create a plane perpendicular to the z-axis.
        // Put it next to the existing scene.
        mInstance.mWipeCamera.gameObject.SetActive(true);
        mInstance.mBase.SetActive(true);
        mInstance.mBase.transform.localRotation = Quaternion.identity;
        mInstance.mBase.GetComponent<Animator>().Play("Wipe", 0, 0f);
        mInstance.mRenderer.material.mainTexture = mInstance.mTexture;

        // The plane spans the full view, for example 15 by 10 at aspect 1.5, and is shifted left
        // by half its width.
        float baseWidth = mInstance.mTextureHeight * mInstance.mWipeCamera.aspect * 2f;
        float baseHeight = mInstance.mTextureHeight * 2f;
        mInstance.mBase.transform.localScale = new Vector3(baseWidth, baseHeight, 1f);
        mInstance.mBase.transform.localPosition = new Vector3(-baseWidth / 2f, 0f, 0f);

        SoundFXManager.Play("page");
    }

    void Update()
    {
        if (mBase.activeInHierarchy)
        {
            // A normalized time of 1 marks the end of the first playthrough.
            if (mBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                mWipeCamera.gameObject.SetActive(false);
                mBase.SetActive(false);
                mBase.transform.localRotation = Quaternion.identity;
                mRenderer.material.mainTexture = null;
                Destroy(mTexture);
                mTexture = null;
            }
        }
    }
}
