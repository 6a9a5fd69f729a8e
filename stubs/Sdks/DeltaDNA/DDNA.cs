// Stands in for the DeltaDNA analytics SDK's client: recorded events are written to the log and
// kept in Recorded (nothing is sent), and an engagement request answers with no parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    /// <summary>A decision point the game asks the analytics service about.</summary>
    public class Engagement
    {
        public Engagement(string decisionPoint)
        {
            DecisionPoint = decisionPoint;
        }

        public string DecisionPoint { get; private set; }
    }

    /// <summary>Holds the one instance of T.</summary>
    public class Singleton<T> where T : new()
    {
        static readonly T instance = new T();

        public static T Instance { get { return instance; } }
    }

    public class DDNA
    {
        /// <summary>The events recorded so far, in order.</summary>
        public readonly List<GameEvent> Recorded = new List<GameEvent>();

        public void RecordEvent(GameEvent gameEvent)
        {
            Recorded.Add(gameEvent);
            Debug.Log("[DeltaDNA] " + gameEvent);
        }

        /// <summary>Answers at once with an empty "parameters" object.</summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            Debug.Log("[DeltaDNA] engagement " + engagement.DecisionPoint + ": no parameters");
            callback(new Dictionary<string, object> { { "parameters", new Dictionary<string, object>() } });
        }
    }
}
