/*
 * Keeps each configured skill's level, progress and action buttons in saved state, and runs the
 * click-by-click progress of the current skill. ValidateInit matches saved skills to the skill
 * configs: it adds missing skills and buttons, drops buttons whose config is gone, prices each
 * button by its cost type, and saves when anything changed. StartSkill must run before the click,
 * progress and level methods, because they read currentSkill; it also sets the per-type active
 * button counts, which live only in memory. ActionButtonFillUpdated advances a button, adds to the
 * progress bar when the button's clicks are done, and swaps in another inactive button within the
 * per-type limits.
 */
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using strange.extensions.injector.api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	public class SkillStateModel : StateModel<SkillStateData>
	{
		[Inject]
		public SkillConfigModel skillConfigModel {set;get;}
		
		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel {set;get;}

		[Inject]
		public SkillLevelConfigModel skillLevelConfigModel { set; get; }

		[Inject]
		public ConversationConfigModel conversationConfigModel { set; get; }

		[Inject]
		public SkillStartedSignal skillStartedSignal {set;get;}

		[Inject]
		public SkillCompleteSignal skillCompleteSignal {set;get;}

		[Inject]
		public SkillActionSignal skillActionSignal {set;get;}

		[Inject]
		public TutorialStateModel tutorialStateModel { set; get; }

		public SkillStateModel ()
		{
		}

		/// <summary>
		/// Limit on how many buttons of each cost type may be active at once, filled by
		/// InitMaxActionsPerType; an unknown type reads as 0 through the default.
		/// </summary>
		private DefaultingDictionary<string, int> _maxActionButtonsPerActionType = new DefaultingDictionary<string, int>(0);
		/// <summary>
		/// Number of active buttons per cost type. It is held in memory only, not in _data, and is
		/// set by SelectRandomActions or StartSkill and adjusted after each finished action.
		/// </summary>
		private DefaultingDictionary<string, int> _numActiveActionButtonsPerType = new DefaultingDictionary<string, int>(0);

		/// <summary>
		/// Skill chosen by StartSkill and null before that; GetProgressBarSize, LevelUp and the
		/// action getters expect it to be set.
		/// </summary>
		public SkillData currentSkill;
		protected override bool ValidateInit ()
		{
			// Records whether the state now differs from what was loaded, so Save runs only when
			// needed.
			bool hasMadeChanges = false;
			if (_data.skills == null) {
				_data.skills = new List<SkillData> ();
			}
			var skillsConfigs = skillConfigModel.GetAllConfigs ();



			InitMaxActionsPerType ();
			foreach (var config in skillsConfigs)
			{
				// A null result means this config has no saved skill yet.
				SkillData skill = _data.skills.FirstOrDefault (x => x.id == config.id);
				try {
					if (skill == null) {
						// A new skill starts at level 1 with 0 progress, and its buttons are
						// priced right away from the config.
						skill = new SkillData (config, 1, 0);
						_data.skills.Add (skill);
						hasMadeChanges = true;
						
						foreach (var activeAction in skill.currentActions) {
							var actionConfig = config.actions.FirstOrDefault (action => action.id == activeAction.id);
							UpdateActionStateExtraData (skill, activeAction, actionConfig);
						}
					}
					
					else {
						//first update the configuration
						skill.SetConfig (config);
						// Removal waits until after the loop, because removing from currentActions
						// inside the foreach would break its enumeration.
						var actionsToRemove = new List<ActionButtonStateData> ();
						foreach (var buttonConfig in config.actions) {
							// Buttons already in state keep their saved progress; only config
							// actions with no state entry are added.
							if (skill.currentActions.Count (a => a.id == buttonConfig.id) > 0) {
								continue;
							}
							
							ActionButtonStateData newButton = new ActionButtonStateData (buttonConfig);
							skill.currentActions.Add (newButton);
							hasMadeChanges = true;
						}
						
						foreach (var activeAction in skill.currentActions) {
							var actionConfig = config.actions.FirstOrDefault (action => action.id == activeAction.id);
							if (actionConfig != null) {
								activeAction.SetConfig (actionConfig);
								UpdateActionStateExtraData (skill, activeAction, actionConfig);
							} else {
								actionsToRemove.Add (activeAction);
								hasMadeChanges = true;
								Logger.LogWarning("SkillStaetModel.ValidateInit", "can't find config for action " + activeAction.id + ", deleting from state");
							}
						}
						
						foreach (var actionToRemove in actionsToRemove) {
							skill.currentActions.Remove (actionToRemove);
						}
					}
				} catch (Exception e) {
					// A failure in one skill is logged and the loop goes on to the next config.
					Logger.LogError ("SkillStaetModel.ValidateInit", "there is a null action for skill id: " + skill.id + ", error: " + e.ToString ());
				}
			}

			if (hasMadeChanges) {
				Save ();
			}
			// Always reports success; problems are only logged.
			return true;
		}


		public ActionButtonStateData GetAction(string skillId, string actionId)
		{
			// Expects skillId to exist: with no match, the null skill is dereferenced and throws.
			return _data.skills.FirstOrDefault(skill => skill.id == skillId).currentActions.FirstOrDefault(action => action.id == actionId);
		}


		/// <summary>
		/// Reads the per-type limits from general parameters, defaulting to 2 Energy, 1 Cash and 1
		/// Diamonds button.
		/// </summary>
		private void InitMaxActionsPerType()
		{
			_maxActionButtonsPerActionType ["Energy"] = generalParameterConfigModel.GetInt ("Skill_MaxEnergyActionButtons", 2);
			_maxActionButtonsPerActionType ["Cash"] = generalParameterConfigModel.GetInt ("Skill_MaxCashActionButtons", 1);
			_maxActionButtonsPerActionType ["Diamonds"] = generalParameterConfigModel.GetInt ("Skill_MaxDiamondsActionButtons", 1);
		}


		/// <summary>
		/// Sets a button's price and progress bar reward from its cost type. Cash cost 10 with
		/// cashMultiplierFactor 3 gives price 30 and reward 10. Diamonds cost 5 with multiplier 2
		/// gives price 5 and reward 10. Energy uses clicks for both. Any other type only gets
		/// SetType.
		/// </summary>
		private void UpdateActionStateExtraData(SkillData skillData, ActionButtonStateData actionStateData, ActionButtonConfigData actionConfigData)
		{
			string costType = actionConfigData.cost.type;

			// Levels above the highest configured level use that highest level's row.
			int boundedSkillLevel = GetBoundedSkillLevel(skillData.level);
			int cashSkillReward = skillLevelConfigModel.GetData(boundedSkillLevel).cashMultiplierFactor;
			int diamondsActionProgressBarRewardMultiplier = generalParameterConfigModel.GetInt("Skill_DiamondActionProgressBarRewardMultiplier", 2);
			
			actionStateData.SetType(costType);
			switch(costType)
			{
			case "Energy":
				actionStateData.SetPrice (actionConfigData.clicks);
				actionStateData.SetProgressBarReward (actionConfigData.clicks);
				break;
				
			case "Cash":
				actionStateData.SetPrice (actionConfigData.cost.value * cashSkillReward);
				actionStateData.SetProgressBarReward (actionConfigData.cost.value);	
				break;
				
			case "Diamonds":
				actionStateData.SetPrice (actionConfigData.cost.value);
				actionStateData.SetProgressBarReward (actionConfigData.cost.value * diamondsActionProgressBarRewardMultiplier);
				break;
			}
		}


		/// <summary>
		/// Each call filters to one cost type, so every type is filled up to its own limit
		/// independently.
		/// </summary>
		private void SelectRandomActionsForSkill(SkillData skillData)
		{
			SelectRandomActions(skillData, "Energy");
			SelectRandomActions(skillData, "Cash");
			SelectRandomActions(skillData, "Diamonds");
		}

		public ConversationConfigData CreateConversation(string sceneId)
		{
			// The conversation id is the scene id with "EnterConv" appended; when no config
			// exists, the error is logged and null is returned.
			string convId = sceneId + "EnterConv";
			ConversationConfigData config = conversationConfigModel.GetConfig(convId, true);
			if(config == null)
			{
				Logger.LogError("SkillStateModel", "CreateConversation: cannot find conversation for id: " + convId + " in GLD");
			}
			
			return config;
		}

		private void SelectRandomActions(SkillData skillData, string costType)
		{
			List<ActionButtonStateData> activeActions = skillData.currentActions.
				 Where(action => action.IsCostType(costType)).
				SelectRandom(_maxActionButtonsPerActionType[costType]). // select random button
				ToList();

			activeActions.ForEach(action => action.isActive = true);
			// Stores how many buttons were actually selected, not the limit.
			_numActiveActionButtonsPerType[costType] = activeActions.Count;
		}

		public SkillData GetSkill(string id)
		{
			return _data.skills.FirstOrDefault(item => item.id == id);
		}

		public bool StartSkill(string skillId)
		{
			currentSkill = _data.skills.FirstOrDefault(item => item.id == skillId);
			if (currentSkill == null) {
				Logger.LogError ("StartSkill", "can't get skill from model with skill id: " + skillId);
				return false;
			}

			// set actions
			if (GetActiveActions().IsNullOrEmpty())
			{
				// No saved active buttons, as for a new skill or after LevelUp, so a fresh random
				// set is drawn.
				SelectRandomActionsForSkill(currentSkill);
			}
			else
			{
				List<ActionButtonStateData> savedActiveActions = GetActiveActions();
				foreach (string costType in new string[] { "Energy", "Cash", "Diamonds" })
				{
					// Active buttons are saved, but the per-type counts are not, so the counts are
					// rebuilt from the saved buttons.
					_numActiveActionButtonsPerType[costType] = savedActiveActions.Count(action => action.GetActionButtonType() == costType);
				}
			}

			return Save();
		}

		public int GetLevelOfSkill(string id)
		{
			SkillData skill = _data.skills.FirstOrDefault(skillitem => skillitem.id==id);
			// An unknown skill reads as level 0.
			if (skill == null) return 0;
			else return skill.level;
		}

		public int GetProgressBarSize()
		{
			int skillLevel = GetBoundedSkillLevel(currentSkill.level);
			return skillLevelConfigModel.GetData(skillLevel).progressBarSize;
		}

		public bool IsProgressForNextLevelComplete()
		{
			return currentSkill.progress >= GetProgressBarSize();
		}

		public int GetBoundedSkillLevel(int level)
		{
			// Caps the level at the highest configured level; for example, level 12 with a maximum
			// of 10 gives 10.
			return Math.Min(level, skillLevelConfigModel.GetMaxSkillLevel());
		}

		/// <summary>
		/// Counts one click on a current-skill action. Returns false with no current skill or an
		/// unknown action id; otherwise returns the Save result.
		/// </summary>
		public bool ActionButtonFillUpdated(string actionId)
		{
			if (currentSkill == null) return false;

			ActionButtonStateData actionData = currentSkill.currentActions.FirstOrDefault(item => item.id == actionId);
			if (actionData == null)
			{
				Logger.LogWarning(_loggerModule, "ClickAction called will illegal actionId = " + actionId);
				return false;
			}
	
			// The first click of a level fires skillStartedSignal once; DidSkillLevelStart blocks
			// repeats until LevelUp clears it.
			if(actionData.progress == 0 && currentSkill.progress == 0 && !currentSkill.DidSkillLevelStart)
			{
				currentSkill.DidSkillLevelStart = true;
				skillStartedSignal.Dispatch(currentSkill);
			}

			Logger.LogWarning(_loggerModule, "ClickAction: job before click: " + currentSkill.ToLogString());
			actionData.progress++;
			skillActionSignal.Dispatch(actionId, currentSkill);
			// The button is finished once its click count reaches GetClicks; its reward then goes
			// to the skill's progress bar.
			if (actionData.progress >= actionData.GetClicks())
			{
				currentSkill.progress += actionData.GetProgressBarReward();
				// While a tutorial is active no replacement is chosen, and the finished button
				// simply turns inactive.
				if(!tutorialStateModel.IsTutorialActiveInCurrentScene)
				{
					// The decrement frees the finished button's slot before the replacement is
					// counted against the per-type limits.
					--_numActiveActionButtonsPerType[actionData.GetActionButtonType()];
					ActionButtonStateData newAction = SelectNextAction(actionData);
					++_numActiveActionButtonsPerType[newAction.GetActionButtonType()];
					newAction.isActive = true;
					newAction.showCount++;
				}
				// Deactivation comes after the swap, so the finished button is still active during
				// selection and cannot be drawn, since only inactive buttons are drawn.
				actionData.isActive = false;
				actionData.progress = 0;
			}

			Logger.LogWarning(_loggerModule, "ClickAction: job after click: " + currentSkill.ToLogString());
			bool saveSuccessful = Save();
			return saveSuccessful;
		}

		public ActionButtonStateData GetActionData(string id)
		{
			return currentSkill.currentActions.FirstOrDefault(action => action.id == id);
		}

		public bool LevelUp()
		{
			// Clearing DidSkillLevelStart lets the next level's first click fire
			// skillStartedSignal again.
			currentSkill.DidSkillLevelStart = false;
			currentSkill.level++;
			currentSkill.progress = 0;
			skillCompleteSignal.Dispatch(currentSkill);
			// Deactivating the shown buttons makes the next StartSkill draw a fresh set.
			GetActiveActions().ForEach(action => action.isActive = false);
			return Save();
		}

		public CostData GetActionCost(string id)
		{
			ActionButtonStateData action = currentSkill.currentActions.FirstOrDefault(a => a.id == id);
			if (action != null) {
				return action.GetCost();
			}
			
			// Null when the id is not among the current skill's actions.
			return null;
		}

		public int GetActionProgressBarReward(string id)
		{
			ActionButtonStateData action = currentSkill.currentActions.FirstOrDefault(a => a.id == id);
			if (action != null) {
				return action.GetProgressBarReward();
			}
			
			// -1 marks an action id not found in the current skill.
			return -1;
		}

		public List<ActionButtonStateData> GetActiveActions()
		{
			// Returns null, not an empty list, before a skill is started; StartSkill's
			// IsNullOrEmpty check handles both.
			if (currentSkill == null) return null;

			return currentSkill.currentActions.Where(item => item.isActive).ToList();
		}

		/// <summary>
		/// Makes up to 3 random draws among inactive buttons and takes the first whose type count
		/// is below its limit. Returns lastAction when no inactive button exists, no draw fits,
		/// or an exception occurs.
		/// </summary>
		ActionButtonStateData SelectNextAction(ActionButtonStateData lastAction)
		{
			ActionButtonStateData actionButton = null;
			int trialCount = 0;
			const int MAX_TRIALS = 3;
			try {
				for (; trialCount < MAX_TRIALS; trialCount++) {
					// select random button
					var a = currentSkill.currentActions.
						Where(action => !action.isActive).
						SelectRandom(1);
					actionButton = a.FirstOrDefault ();
					if (actionButton == null) {
						return lastAction; // only one button, return original
					}
					
					string actionButtonType = actionButton.GetActionButtonType();
					// Both dictionaries default to 0, so a type with no configured limit is never
					// chosen.
					if (_numActiveActionButtonsPerType [actionButtonType] < _maxActionButtonsPerActionType [actionButtonType]) {
						return actionButton;
					}
				}
			} catch (Exception e) {
				Logger.LogError ("SkillStateModel:SelectNextAction", e.ToString ());
				if (actionButton == null) {
					actionButton = lastAction;
				}
			}
			return lastAction; // if we reached max trials, return orinial actionbutton (no switch)
		}

		/// <summary>
		/// An empty list matches; checking stops at the first failing restriction.
		/// </summary>
		public bool CanPlayerMatchRestrictions(List<RestrictionData> restrictions)
		{
			foreach (RestrictionData restriction in restrictions)
			{
				if (!CanPlayerMatchRestriction(restriction))
				{
					return false;
				}
			}

			return true;
		}

		public bool CanPlayerMatchRestriction (RestrictionData restrictionData)
		{
			// The restriction type holds a skill id and its value a minimum level: value 3 matches
			// when that skill is at level 3 or higher.
			string type = restrictionData.type;
			int requiredLevel = restrictionData.value;
			SkillData skill = _data.skills.FirstOrDefault(item => item.id == type);
			if(skill == null)
			{
				return true; //used because when adding a new skill all sims become accessible
			}

			return skill.level >= requiredLevel;
		}

		#region obsolete
		[Obsolete("used for old skill system")]
		public bool UpgradeSkill(string type)
		{
			// Throws when type matches no saved skill; progress is left unchanged.
			var skill = _data.skills.FirstOrDefault(item => item.id == type);
			skill.level++;

			return Save();
		}

		[Obsolete("used for old skill system")]
		public bool CanPlayerMatchRestriction(List<SkillData> skills)
		{
			// A null or empty list passes, while a required skill missing from state fails.
			if (skills == null || skills.Count == 0) {
				return true;
			}
			
			foreach(var skill in skills)
			{
				var modelSkill = _data.skills.FirstOrDefault( item => item.id == skill.id);
				if(modelSkill == null || modelSkill.level < skill.level)
					return false;
			}
			return true;
		}

		[Obsolete("used for old skill system")]
		public bool CanPlayerMatchSkill(SkillData skill)
		{
			// A null requirement passes.
			if (skill == null) {
				return true;
			}

			var modelSkill = _data.skills.FirstOrDefault(item => item.id == skill.id);
			if(modelSkill == null || modelSkill.level < skill.level)
				return false;

			return true;
		}
		#endregion
	}
}
