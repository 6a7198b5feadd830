/*
 * Mute toggle that keeps the volume in PlayerPrefs under "Audio.Volume" and applies it to
 * AudioListener and the button sprite.
 */
using UnityEngine;
public class SoundToggleButton : MonoBehaviour
{
    float mAudioVolume;

    private void Start()
    {
        mAudioVolume = PlayerPrefs.GetFloat("Audio.Volume", 1f);
        Execute();
    }

    public void OnTap()
    {
        // 1 − v flips 1 to 0 and back; a stored 0.3 would become 0.7.
        mAudioVolume = 1f - mAudioVolume;
        Execute();
    }

    void Execute()
    {
        if(mAudioVolume != 0f){
            GetComponent<UIButton>().normalSprite = "sound";
        }else{
            GetComponent<UIButton>().normalSprite = "sound_off";
        }
        
        PlayerPrefs.SetFloat("Audio.Volume", mAudioVolume);
        AudioListener.volume = mAudioVolume;
    }
}
