/*
 * A toggle that mutes or unmutes either the sound effects channel or the background music channel,
 * chosen by type. At start it shows on when that channel is not muted. Each toggle event flips the
 * channel's mute state and dispatches the type together with the new mute value.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.CityGirl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SoundToggle : GameView
    {
        public enum Types
        {
            BgMusic,
            Sfx
        };

        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public BgMusicChannel bgMusicChannel { get; set; }

        [Inject]
        public OptionSoundToggleSignal optionSoundToggleSignal { get; set; }

        public GoToggle toggle;
        public Types type = Types.Sfx;

        protected override void Start()
        {
            base.Start();

            toggle.IsOn = !IsMute;
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            toggle.ToggleEvent += OnToggle;
        }
        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            toggle.ToggleEvent -= OnToggle;
        }

        private void OnToggle(GoToggle obj)
        {
            // The new state comes from inverting the channel's current mute flag, not from the
            // toggle's own value.
            IsMute = !IsMute;        
            optionSoundToggleSignal.Dispatch(this.type, IsMute);
        }

        /// <summary>
        /// Routes to the sfx channel for Sfx and to the music channel for any other type.
        /// </summary>
        private bool IsMute
        {
            get
            {
                if (type == Types.Sfx)
                {
                    return sfxChannel.Mute;
                }

                return bgMusicChannel.Mute;
            }

            set
            {
                if (type == Types.Sfx)
                {
                    sfxChannel.Mute = value;
                }
                else
                {
                    bgMusicChannel.Mute = value;
                }
            }
        }

    }

    public class OptionSoundToggleSignal : Signal<SoundToggle.Types, bool>
    {
    }
}
