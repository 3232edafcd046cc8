/*
 * Assigns the selected character's falling clip to this object's AudioSource whenever it is
 * enabled, but only while sound effects are allowed.
 */
using UnityEngine;

public class PlayFallingSound : MonoBehaviour
{
    void OnEnable()
    {
        // Returns early if either the sound manager or the game manager singleton is missing.
        if (!TinyRoar.Framework.MonoSingleton<TinyRoar.Framework.SoundManager>.Instance || !GameManager.instance)
            return;
        
        if (TinyRoar.Framework.MonoSingleton<TinyRoar.Framework.SoundManager>.Instance.AllowSoundeffect)
        {
            var audioSource = GetComponent<AudioSource>();
            audioSource.clip = TinyRoar.Framework.MonoSingleton<TinyRoar.Framework.SoundManager>.Instance.GetAudioClip(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) + "Falling");
        }
    }
}
