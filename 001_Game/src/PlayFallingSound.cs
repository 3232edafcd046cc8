using UnityEngine;

public class PlayFallingSound : MonoBehaviour
{
    void OnEnable()
    {
        // Returns early if either manager does not exist yet when the object is enabled.
        if (!QuadaTix.Framework.MonoSingleton<QuadaTix.Framework.SoundManager>.Instance || !GameManager.instance)
            return;
        
        if (QuadaTix.Framework.MonoSingleton<QuadaTix.Framework.SoundManager>.Instance.AllowSoundeffect)
        {
            var GO_ThisAudioSource = GetComponent<AudioSource>();
            // Only the clip is swapped to the selected character's falling sound. With effects
            // muted, the previous clip stays.
            GO_ThisAudioSource.clip = QuadaTix.Framework.MonoSingleton<QuadaTix.Framework.SoundManager>.Instance.GetAudioClip(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) + "Falling");
        }
    }
}
