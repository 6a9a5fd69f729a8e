/*
 * Builds small Unity object trees for the job, skill and HUD tests and finds store items, wiring
 * each view's public fields by hand so controllers find what they read once they wake. Part is the
 * building block for every other builder: it creates an inactive RectTransform object, attaches
 * the requested components, can fill their empty object fields with child objects, then activates
 * it. The scene builders keep their root inactive while they wire parts, so no part wakes until
 * the root is switched on at the end. Chat is shared by the work and skill scenes, and by the
 * meetup scene in the mission tests. StoreItem builds nothing; it polls the open store modal frame
 * by frame.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>Scene pieces that the job tests place as the game's scenes hold them.</summary>
    public static class JobScenes
    {
        /// <summary>
        /// A piece named name under parent (a scene root when parent is null), holding T and the other components
        /// given. With blanks, each object field of theirs that is empty gets a blank child before the piece wakes.
        /// </summary>
        public static T Part<T>(GameObject parent, string name, bool blanks = false, params System.Type[] others) where T : Component
        {
            // The RectTransform is given at creation so UI components such as Slider, Text and
            // Image sit on a UI transform, and so a Part<Transform> request finds this transform
            // instead of adding another.
            var go = new GameObject(name, typeof(RectTransform));
            // Starting inactive keeps Unity from running Awake and OnEnable on the added
            // components before their fields are set; under an inactive parent they wait longer,
            // until that parent is activated.
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            // T comes first in the list. A type already on the object is reused rather than added
            // again: Part<Transform> returns the RectTransform created above. ToList attaches
            // every component before the field loop starts.
            foreach (var view in others.Prepend(typeof(T)).Select(type => go.GetComponent(type) ?? go.AddComponent(type)).ToList())
            {
                // Fields pass only when blanks is set. A field counts as empty when it holds null
                // or a Unity object whose Equals(null) is true, the way Unity reports an
                // unassigned or destroyed object. Only public fields are seen.
                foreach (var field in view.GetType().GetFields().Where(f => blanks && (f.GetValue(view) == null || f.GetValue(view).Equals(null))))
                {
                    // Only GameObject and component-typed fields get a child; fields of other
                    // types, such as strings or lists, stay as they are.
                    if (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))
                    {
                        var child = new GameObject(field.Name, typeof(Animator));
                        child.transform.SetParent(go.transform);
                        // A GameObject field gets the child itself, a Transform field the child's
                        // transform, and any other component field a new component of exactly that
                        // type on the child; a field typed Text, for example, ends up pointing at
                        // a Text added to its child.
                        var part = field.FieldType == typeof(GameObject) ? (object)child : field.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(field.FieldType);
                        field.SetValue(view, part);
                    }
                }
            }
            // The components wake here, unless parent is inactive, in which case they wake when it
            // is activated.
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        /// <summary>An NPC's chat: her bubble (with its answers list) under parent, and the conversation controller on holder that shows her lines in it.</summary>
        public static ConversationView Chat(GameObject parent, GameObject holder, string npcId, out ConversationController chat)
        {
            // The bubble has its own Part call so it sits under parent, which may be a different
            // object from holder.
            var bubble = Part<ConversationView>(parent, "Bubble");
            bubble.layoutView = bubble.gameObject.AddComponent<ConversationLayoutView>();
            // Tests pick answers by clicking entries in this list's ItemList.
            bubble.answersList = Part<AnswersListView>(bubble.gameObject, "Answers");
            // The controller lives on holder, so a scene can keep it apart from the bubble, as
            // WorkScene and SkillScene do with a separate Chat piece.
            chat = holder.AddComponent<ConversationController>();
            // The controller's only listed view is this bubble, paired with npcId.
            chat.originalViews = new List<ConversationController.ConversationViewById> { new ConversationController.ConversationViewById { id = npcId, view = bubble } };
            // An empty list rather than null: the controller is given no avatar zones.
            chat.npcsList = new List<TabTale.CityGirl.AvatarSystem.NpcAvatarZone>();
            return bubble;
        }

        /// <summary>The work scene's parts: the job's action buttons, the progress bar, pickups, the NPC's chat bubble and the job controller.</summary>
        public static ConversationView WorkScene(JobConfigData job)
        {
            var root = new GameObject("PhotoStudio");
            // The root stays inactive while parts are added, so every part wakes together at the
            // end, after its fields are wired.
            root.SetActive(false);
            // One button per action in the job's config, each named after and given that action's
            // id.
            foreach (var action in job.actions) Part<EnergyActionButtonView>(root, action.id).id = action.id;
            var scene = Part<WorkSceneView>(root, "Scene");
            scene.npc = Part<TabTale.CityGirl.AvatarSystem.NpcAvatarZone>(root, "Npc");
            var bar = scene.progressBar = Part<JobProgressBarView>(root, "Bar");
            // Here the bar's animated value is a UIAnimtedBar on the bar's own object, with its
            // slider as a child piece.
            var animated = bar.gameObject.AddComponent<UIAnimtedBar>();
            animated.slider = Part<Slider>(bar.gameObject, "Slider");
            bar.animValue = animated;
            bar.animator = bar.gameObject.AddComponent<Animator>();
            // Three star pieces, all named Star, listed in creation order.
            bar.stars = Enumerable.Range(0, 3).Select(i => Part<ProgressBarStar>(bar.gameObject, "Star")).ToList();
            bar.timerPropertyView = Part<HudPropertyView>(bar.gameObject, "Timer");
            bar.timerPropertyView.animValue = bar.timerPropertyView.gameObject.AddComponent<UIAnimtedInt>();
            bar.icon = Part<Transform>(bar.gameObject, "Icon").gameObject;
            ConversationController chat;
            // The chat controller sits on a separate Chat piece while the bubble hangs directly
            // under the root; the NPC id comes from the job's config.
            var bubble = Chat(root, Part<Transform>(root, "Chat").gameObject, job.npcId, out chat);
            var work = Part<WorkControllerView>(root, "Work");
            work.actionNameOnProgressBar = Part<Text>(root, "JobName");
            work.countDownView = Part<JobCountDownView>(root, "CountDown");
            work.countDownView.countDownText = work.countDownView.gameObject.AddComponent<Text>();
            // The pickup prefab is a bare object with a RewardItemView, created active and not
            // placed under the root.
            work.pickUpPrefab = new GameObject("Pickup", typeof(RewardItemView));
            work.rewardPickupsView = Part<RewardPickupsView>(root, "Pickups");
            // Every part wakes here, with its fields already set.
            root.SetActive(true);
            // The bubble is returned so a test can read or click the NPC's answers.
            return bubble;
        }

        /// <summary>The Gym scene's parts: camera, action buttons, progress bar, pickups, the coach's chat bubble and the skill controller.</summary>
        public static ConversationView SkillScene(IEnumerable<string> actionIds)
        {
            var root = new GameObject("Gym");
            root.SetActive(false);
            var camera = Part<Camera>(root, "Camera");
            var cameraData = Part<CameraMovementData>(root, "CameraData");
            // The camera data points at the camera piece and at its transform.
            cameraData.contentCamera = camera;
            cameraData.cameraTransform = camera.transform;
            var bounds = Part<FixCameraToBoundaries>(root, "Bounds");
            bounds.movementData = cameraData;
            bounds.leftEdge = Part<Transform>(root, "Left");
            bounds.rightEdge = Part<Transform>(root, "Right");
            bounds.topEdge = Part<Transform>(root, "Top");
            bounds.bottomEdge = Part<Transform>(root, "Bottom");
            // Skill actions use CostActionButtonView rather than the work scene's
            // EnergyActionButtonView; each is named after and given its id.
            foreach (var id in actionIds) Part<CostActionButtonView>(root, id).id = id;
            var bar = Part<SkillProgressBarView>(root, "Bar");
            // Unlike WorkScene, the animated bar is a child piece named Value, with its slider and
            // text on that same child.
            var animated = Part<UIAnimtedBar>(bar.gameObject, "Value");
            animated.slider = animated.gameObject.AddComponent<Slider>();
            animated.valueTxt = animated.gameObject.AddComponent<Text>();
            bar.animValue = animated;
            bar.animator = bar.gameObject.AddComponent<Animator>();
            bar.icon = Part<Transform>(bar.gameObject, "Icon").gameObject;
            bar.skillIcon = Part<Image>(bar.gameObject, "SkillIcon");
            bar.uiSkillLevelText = Part<Text>(bar.gameObject, "Level");
            bar.uiSkillNameText = Part<Text>(bar.gameObject, "Name");
            var scene = Part<SkillSceneView>(root, "Scene");
            scene.progressBar = bar;
            scene.moveCameraToPoint = Part<MoveCameraToPoint>(root, "CameraMove");
            // The camera move reads the same CameraMovementData as the bounds.
            scene.moveCameraToPoint.cameraMoveData = cameraData;
            scene.centerPoint = Part<Transform>(root, "Center").gameObject;
            scene.rewardPickupsView = Part<RewardPickupsView>(root, "Pickups");
            scene.pickUpPrefab = new GameObject("Pickup", typeof(RewardItemView));
            var controller = Part<SkillControllerView>(root, "Controller");
            controller.skillSceneView = scene;
            // The out argument writes the new conversation controller straight into the skill
            // controller's field; the speaker id is fixed as Coach.
            var bubble = Chat(root, Part<Transform>(root, "Chat").gameObject, "Coach", out controller.conversationController);
            root.SetActive(true);
            return bubble;
        }

        /// <summary>The HUD: its view and its cash, diamonds, energy and level counters.</summary>
        public static HudView Hud()
        {
            var root = new GameObject("Hud");
            // The root stays inactive until all four counters are wired.
            root.SetActive(false);
            var hud = Part<HudView>(root, "Hud");
            hud.cashView = Counter<HudPropertyView, UIAnimtedInt>(root, "Cash");
            hud.diamondsView = Counter<HudPropertyView, UIAnimtedInt>(root, "Diamonds");
            // Counter's constraints mean UIAnimtedBar derives from UIAnimtedInt, and HudEnergyView
            // and HudLevelView from HudPropertyView; otherwise these calls would not compile.
            hud.energyView = Counter<HudEnergyView, UIAnimtedBar>(root, "Energy");
            hud.levelView = Counter<HudLevelView, UIAnimtedBar>(root, "Level");
            hud.levelView.levelTxt = Part<Text>(hud.levelView.gameObject, "LevelText");
            root.SetActive(true);
            return hud;
        }

        /// <summary>The open store's item of the id, once the store shows it on the tab; null if it does not within 60 frames.</summary>
        public static StoreItemView StoreItem(IModalityManager modals, string tab, string id)
        {
            // Reassigned on each poll, so a match from an earlier frame does not survive a tab
            // change.
            StoreItemView item = null;
            GameRun.RunUntil(() =>
            {
                // The store view is reached through the modal registered under
                // StoreView.PathToResource; each ?. step gives null while the modal, its view or
                // the StoreView is not there yet.
                var store = (modals.GetById(StoreView.PathToResource) as AppModalHandle)?.View?.GetComponent<StoreView>();
                // An item counts only while the selected tab's id equals tab; the first
                // StoreItemView under the store whose GetId equals id is taken.
                item = store?.tabListView.SelectedItem?.id == tab ? store.GetComponentsInChildren<StoreItemView>().FirstOrDefault(i => i.GetId() == id) : null;
                return item != null;
            }, 60);
            return item;
        }

        /// <summary>
        /// A HUD counter: a TView piece under root, a TValue child named Value carrying the text,
        /// and for bars a Slider below that.
        /// </summary>
        static TView Counter<TView, TValue>(GameObject root, string name) where TView : HudPropertyView where TValue : UIAnimtedInt
        {
            var view = Part<TView>(root, name);
            var value = Part<TValue>(view.gameObject, "Value");
            value.valueTxt = value.gameObject.AddComponent<Text>();
            // Only a UIAnimtedBar gets a slider; a plain UIAnimtedInt shows just its text.
            if (value is UIAnimtedBar bar) bar.slider = Part<Slider>(value.gameObject, "Slider");
            view.animValue = value;
            return view;
        }
    }
}
