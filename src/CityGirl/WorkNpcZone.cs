/*
 * Seats the scene's NPC: the current job's NPC when the model has a job, otherwise the zone's
 * default NPC. Scene config and the scene manager come from the base zone class.
 */
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    public class WorkNpcZone : NpcAvatarZone
    {
        [Inject] public JobStateModel jobStateModel { get; set; }

        [Inject] public NpcConfigModel npcConfigModel { get; set; }

        protected override void AutoLoad()
        {
            if (jobStateModel.HasJob())
            {
                SetNpc(jobStateModel.currentJob.GetConfig().npcId);
            }
            else
            {
                SetNpc(GetDefaultNpcId());
            }
        }

        /// <summary>
        /// Resolves scene config, then the default NPC's config, to that NPC's noJobConversationId.
        /// If either lookup returns null, it falls back to the literal "DefaultConversationNoJob"
        /// id.
        /// </summary>
        public string GetNoJobConversationId()
        {
            string content = "DefaultConversationNoJob";
            SceneConfigData sceneData = sceneConfigModel.GetConfig(sceneManager.CurrentScene);

            if (sceneData == null)
            {
                return content;
            }

            NpcConfigData npcData = npcConfigModel.GetConfig(sceneData.defaultNpc);

            if (npcData == null)
            {
                return content;
            }

            return npcData.noJobConversationId;
        }
    }
}
