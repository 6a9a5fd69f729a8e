/*
 * Plays a particle system, followed by a sound, for reactions listed by name in the serialized
 * reactions list. Each reaction start clears the previously used system before choosing a new one.
 * Each reaction end clears the current one.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    [System.Serializable]
    public class ParticleReaction
    {
        public string reaction;
        public ParticleSystem particle;
    }

    public class PlayerAnimationParticles : PlayerAnimReactionBase
    {
        [Inject]
        public SfxChannel sfxChannel { get; set; }

        public List<ParticleReaction> reactions;
        public AudioClip sound;

        private ParticleSystem _current;

        /// <summary>
        /// Matching picks the first entry whose reaction string equals the reaction's Name. With no
        /// match, _current keeps pointing at the system that was just cleared. A matching entry
        /// without a particle sets _current to null.
        /// </summary>
        protected override void OnReactionStarted(AvatarReaction reaction)
        {
            if (_current != null)
            {
                _current.Clear();
            }

            var foundReaction = reactions.FirstOrDefault(item => item.reaction == reaction.Name);
            if (foundReaction == null)
            {
                return;
            }

            _current = foundReaction.particle;
            if (_current == null)
            {
                return;
            }
            _current.Clear();
            _current.Play();

            //	Play sound..
            CancelInvoke("PlaySound");
            // Any pending sound is replaced. The new sound waits for the system's start delay plus
            // 0.2 s, so a delay of 0.5 s plays it after 0.7 s.
            Invoke("PlaySound", _current.startDelay + 0.2f);
        }

        protected override void OnReactionDone(AvatarReaction reaction)
        {
            base.OnReactionDone(reaction);
            if (_current != null)
            {
                _current.Clear();
            }
        }

        private void PlaySound()
        {
            if (sound != null)
            {
                sfxChannel.Play(sound);
            }
        }
    }
}
