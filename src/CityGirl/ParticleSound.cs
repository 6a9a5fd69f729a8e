using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Plays one sound per frame when the live particle count rises or falls, not one per particle.
	/// </summary>
	public class ParticleSound : GameView
	{
		public AudioClip createSnd;
		public AudioClip destroySnd;

		private ParticleSystem _particleSystem;
		/// <summary>
		/// Starts at 0, so the first frame with particles plays the create sound.
		/// </summary>
		private int _numberOfParticles;

		[Inject]
		public SfxChannel sfxChannel {get;set;}

		protected override void Awake()
		{
			base.Awake();
			// Grab the particle system from our game object
			_particleSystem = GetComponent<ParticleSystem>();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			// Get the current count of particles
			int currentParticles = _particleSystem.particleCount;
			// If we have less than last loop then some have been destroyed
			if(currentParticles < _numberOfParticles)
			{
				// Play our destroy sound effect
				if (destroySnd != null) 
				{
					sfxChannel.Play(destroySnd);
				}
			} 
			else if(currentParticles > _numberOfParticles)
			{
				// Play our create sound effect
				if (createSnd != null) 
				{
					sfxChannel.Play(createSnd);
				}
			}
			// Set the count for next time
			_numberOfParticles = currentParticles;
		}
	}
}
