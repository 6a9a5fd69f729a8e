/*
 * Plays one randomly chosen clip a fixed delay after each avatar reaction starts.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public class PlayerAnimRandomSounds : PlayerAnimReactionBase
    {
        [Inject]
        public SfxChannel sfxChannel { get; set; }

        public List<AudioClip> sounds;
        public float delay = 0.8f;

        protected override void OnReactionStarted(AvatarReaction reaction)
        {
            // With no clips, nothing is scheduled. Any pending PlaySound is cancelled before
            // scheduling, so at most one stays queued. A reaction that starts within delay seconds
            // of another restarts the wait.
            if (sounds == null) return;
            if (sounds.Count == 0) return;

            //	Play random sound
            CancelInvoke("PlaySound");
            Invoke("PlaySound", delay);
        }

        private void PlaySound()
        {
            // Random.Range with int bounds excludes the upper bound, so with three clips the index
            // is 0, 1 or 2.
            sfxChannel.Play(sounds[Random.Range(0, sounds.Count)]);
        }
    }
}
