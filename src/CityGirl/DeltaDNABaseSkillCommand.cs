/*
 * Records a "skillStarted" analytics event for the injected skill. A basic builder adds the skill
 * id and the configured name. A wider builder adds user career, task id and start reason on top,
 * each only when its helper gives a non-null value. Both builders are protected so derived
 * commands can record other event names with the same fields.
 */
using DeltaDNA;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{

    public class DeltaDNABaseSkillCommand : DeltaDNABaseCommand
    {
        [Inject]
        public SkillData skillData { get; set; }

        [Inject]
        public SkillStateModel skillStateModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        private string GetUserCareer()
        {
            return null;
        }

        private string GetTaskId()
        {
            return null;
        }

        private string GetSkillStartedReason()
        {

            return null;
        }

        protected GameEvent CreateBasicSkillEventsBuilder(string eventName)
        {
            // The event name is passed in, so the same id and name fields serve any skill event.
            var gameEvent = new GameEvent(eventName);
            gameEvent.AddParam("skillID", skillData.id);
            gameEvent.AddParam("skillName", skillData.GetConfig().name);
            return gameEvent;
        }

        /// <summary>
        /// When its helper returns null, each optional parameter is left out of the event rather
        /// than sent as null.
        /// </summary>
        protected GameEvent CreateSkillsEventBuilder(string eventName)
        {
            var builder = CreateBasicSkillEventsBuilder(eventName);

            var userCareer = GetUserCareer();
            if (userCareer != null)
            {
                builder.AddParam("userCareer", userCareer);
            }

            var taskId = GetTaskId();
            if (taskId != null)
            {
                builder.AddParam("task1_ID", taskId);
            }

            var skillStartedReason = GetSkillStartedReason();
            if (skillStartedReason != null)
            {
                builder.AddParam("skillStartedReason", skillStartedReason);
            }

            return builder;
        }

        public override void Execute()
        {
            var builder = CreateSkillsEventBuilder("skillStarted");
            RecordEvent(builder);
        }
    }
}
