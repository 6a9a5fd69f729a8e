/*
 * Holds the tunable walking values as a ScriptableObject and exposes the turn curve as an
 * ICurve<float>, with every curve value scaled by turnCurveAmplitudeFactor.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;

    [Serializable]
    public class AvatarWalkParameters : ScriptableObject, ICurve<float>
    {
        public AnimationCurve positionWhileTurning;

        [Range(0, 360)]
        public float standAngle = 180;

        public float walkVelocity = 1;

        public float angularVelocity = 90;

        [Range(0, 360)]
        public int walkRotationAngle = 65;

        public float degreeEpsilon = 0.001f;

        public float distanceEpsilon = 0.001f;

        public float walkThreshold = 0.1f;

        public float walkScreenMargins = 0.5f;

        public float turnCurveAmplitudeFactor = 0.2f;

        #region implementation of ICurve<float>

        public float Get(float time)
        {
            return positionWhileTurning.Evaluate(time) * turnCurveAmplitudeFactor;
        }

        /// <summary>
        /// The total sideways shift of a complete turn, which is the curve at time 1 after scaling.
        /// With curve(1) = 1 and a factor of 0.2 it is 0.2.
        /// </summary>
        public float TurnDistance { get { return turnCurveAmplitudeFactor * positionWhileTurning.Evaluate(1); } }

        #endregion
    }
}
