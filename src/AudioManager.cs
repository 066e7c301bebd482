/*
 * Plays one randomly chosen clip from a cue as a one-shot sound at a world point, with its volume
 * varied between 0.8 and 1.2.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StrongerTogether
{
    [CreateAssetMenu(fileName = "AudioCue", menuName = "Scriptable Objects/Audio Cue")]
    public class AudioCue : ScriptableObject
    {
        public List<AudioClip> clips;
    }

    public static class AudioManager
    {
        public static void PlayCue(AudioCue cue, Vector2 position)
        {
            // The int overload excludes the upper bound, so three clips give an index of 0, 1 or
            // 2.
            int rand = Random.Range(0, cue.clips.Count);
            AudioSource.PlayClipAtPoint(cue.clips[rand], position, Random.Range(0.8f, 1.2f));
        }
    }
}
