/*
 * Scores how stylish the player's current outfit and makeup are, turns that score into job
 * rewards, and builds three commentary tweets about the look. Init reads the formula tunables from
 * the general parameters and has the item config models precompute per-level maximum scores.
 * CalculateStyleOnLeaveHome scores each worn item once per day and caches it in outfitScores.
 * CalculateStyleOnEnterJob then combines the cached item scores with makeup into a 0–1 finalScore,
 * and SetReward and SetTweets both read that finalScore. CalculateStyleOnEnterParty applies the
 * same grouping formula to a guest's items with dress-code modifiers, and writes its results only
 * through its ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TabTale.CityGirl
{
    public class StyleMeterService
	{
		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
		[Inject]
		public CategoryConfigModel categoryConfigModel { get; set; }
		[Inject]
		public OutfitItemConfigModel outfitItemConfigModel { get; set; }
		[Inject]
		public MakeupItemConfigModel makeupItemConfigModel { get; set; }
		[Inject]
		public LevelConfigModel levelConfigModel { get; set; }
		[Inject]
		public JobStateModel jobStateModel { get; set; }
		[Inject]
		public TextConfigModel textConfigModel { get; set; }
		[Inject]
		public OutfitStateModel outfitStateModel { get; set; }
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public MakeupStateModel makeupStateModel { get; set; }
		[Inject]
		public PlayerStateModel playerStateModel { get; set; }
		[Inject]
		public TutorialStateModel tutorialStateModel { get; set; }
		[Inject]
		public ServerTimeService serverTime { get; set; }

		protected int _loggerModule;
		/// <summary>
		/// Raw score is never written in this class; FinalScore is the normalized value the other
		/// members read.
		/// </summary>
		private float _styleMeterScore;
	    private System.Random random = new System.Random();

		/// <summary>
		/// Cache of per-item style data that survives across calls, keyed by item id; an entry
		/// already scored on the current date is reused instead of recalculated.
		/// </summary>
		public List<OutfitItemStyleData> outfitScores = new List<OutfitItemStyleData>();
		/// <summary>
		/// Only the items of the outfit being worn now, rebuilt by CalculateStyleOnLeaveHome and
		/// read by the job score and every tweet item finder.
		/// </summary>
		public List<OutfitItemStyleData> currentOutfitDataList = new List<OutfitItemStyleData>();
		/// <summary>
		/// Non-skin makeup configs gathered during the last job calculation, kept so
		/// FindUglyMakeupItem can pick from them later.
		/// </summary>
		public List<MakeupItemConfigData> currentMakeup = new List<MakeupItemConfigData>();

		public RewardItemData JobProgressReward;
		public RewardItemData DiamondsReward;

		/// <summary>
		/// Field initializers are fallbacks only; Init overwrites every one of these tunables from
		/// the general parameter config, whose defaults may differ (the yesterday factor falls back
		/// to 0.8 there).
		/// </summary>
		private float _styleFormulaParameter_YesterdayFactor = 1.0f;
        private float _styleFormulaParameter_NewFactorDay1 = 1.2f;
        private float _styleFormulaParameter_NewFactorDay2 = 1.1f;
        private float _styleFormulaParameter_OveruseFactor_AgeModifier = 10.0f;
        private float _styleFormulaParameter_OveruseFactor_PreviousUseModifer = 10.0f;
        private float _styleFormulaParameter_OveruseFactor_LowerCap = 0.5f;
        private float _styleFormulaParameter_OutfitGroupMultiplier = 1.0f;
        private float _styleFormulaParameter_AccessoriesGroupMultiplier = 1.0f;
        private float _styleFormulaParameter_MakeupGroupMultiplier = 1.0f;
        private float _styleFormulaParameter_LevelMaxFormulaMultiplier = 1.0f;
        private float _styleFormulaParameter_HotZoneHeight = 0.75f;
		private int _styleFormulaParameter_DaimondsReward = 2;
        private float _styleFormulaParameter_PartyStyleDressCodeBonus = 1.2f;
        private float _styleFormulaParameter_PartyStyleDressCodePenalty = 0.8f;
        private float _styleFormulaParameter_PartyStyleOverAllDressCodeBonus = 1.1f;

        private float finalScore = 1.0f;

        private List<StyleMeterTweetData> tweets = new List<StyleMeterTweetData>();

		public float FinalScore { get { return finalScore; } }
		public float StyleMeterScore { get { return _styleMeterScore; } }

        /// <summary>
        /// The threshold is stored as a whole percentage, so a configured 30 becomes 0.30 and a
        /// finalScore of 0.29 counts as too low.
        /// </summary>
        public bool IsStyleScoreTooLow()
        {
	        var styleScoreTooLow = generalParameterConfigModel.GetInt("FashionLowScoreThreashold");
	        var styleScoreTooLowValue = styleScoreTooLow / 100f;
	        return finalScore < styleScoreTooLowValue;
        }

	    public List<StyleMeterTweetData> GetTweetsData()
	    {
		    return tweets;
	    }

		/// <summary>
		/// Runs once after injection, so every injected model must already be bound; the per-level
		/// maximums computed at the end are what the job and party scores divide by.
		/// </summary>
		[PostConstruct]
		public void Init()
		{
			_loggerModule = Logger.RegisterModule(GetType().Name);

			// Values are stored as strings and parsed with the invariant culture so a decimal
			// point parses the same on every device locale.
			_styleFormulaParameter_YesterdayFactor = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.YesterdayFactor, "0.8"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_NewFactorDay1 = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.NewFactorDay1, "1.2"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_NewFactorDay2 = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.NewFactorDay2, "1.1"), CultureInfo.InvariantCulture);

            _styleFormulaParameter_OveruseFactor_AgeModifier = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.OveruseFactor_AgeModifier, "10"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_OveruseFactor_PreviousUseModifer = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.OveruseFactor_PreviousUseModifer, "10"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_OveruseFactor_LowerCap = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.OveruseFactor_LowerCap, "0.5"), CultureInfo.InvariantCulture);

		    _styleFormulaParameter_OutfitGroupMultiplier = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.OutfitGroupMultiplier, "1.0"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_AccessoriesGroupMultiplier = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.AccessoriesGroupMultiplier, "1.0"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_MakeupGroupMultiplier = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.MakeupGroupMultiplier, "1.0"), CultureInfo.InvariantCulture);

            _styleFormulaParameter_PartyStyleDressCodeBonus = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.PartyStyleDressCodeBonus, "1.2"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_PartyStyleDressCodePenalty = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.PartyStyleDressCodePenalty, "0.8"), CultureInfo.InvariantCulture);
            _styleFormulaParameter_PartyStyleOverAllDressCodeBonus = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.PartyStyleOverAllDressCodeBonus, "1.1"), CultureInfo.InvariantCulture);

		    // Best-case multiplier for the level maximum: a day-one item with the overuse factor
		    // at its ceiling. With defaults 1.2 × max(0.5, min(1, 10/10)) = 1.2.
		    _styleFormulaParameter_LevelMaxFormulaMultiplier = _styleFormulaParameter_NewFactorDay1 * Math.Max(_styleFormulaParameter_OveruseFactor_LowerCap, Math.Min(1.0f, _styleFormulaParameter_OveruseFactor_AgeModifier / _styleFormulaParameter_OveruseFactor_PreviousUseModifer));

            _styleFormulaParameter_HotZoneHeight = float.Parse(generalParameterConfigModel.GetString(StyleFormulaParameterKey.HotZoneHeight, "0.75"), CultureInfo.InvariantCulture);
		    _styleFormulaParameter_DaimondsReward = generalParameterConfigModel.GetInt(StyleFormulaParameterKey.DaimondsReward, 2);
            outfitItemConfigModel.CalculateMeterStyleMaxScores(levelConfigModel.GetMaxLevel(), _styleFormulaParameter_LevelMaxFormulaMultiplier);
            makeupItemConfigModel.CalculateMeterStyleMaxScores(levelConfigModel.GetMaxLevel());
		}

		/// <summary>
		/// Item scores are computed at most once per item per day; calling this again on the same
		/// date reuses the cached entries unchanged.
		/// </summary>
		public void CalculateStyleOnLeaveHome()
		{
			var outfitStateData = outfitStateModel.GetState();
			var curDate = serverTime.GetLocalTimeShort();
			// The date one day back as "yyyy-MM-dd", passed to the inventory so it can record
			// whether each item was also worn the previous day.
			var yesterday = serverTime.GetLocalTime().AddDays(-1).ToString("yyyy-MM-dd");
			var curLevel = playerStateModel.GetState().level;

			currentOutfitDataList.Clear();
			foreach (var item in outfitStateData.items)
			{
				var itemStyle = outfitScores.FirstOrDefault(i => i.id == item.id);
				// Already scored today, so the stored score is reused and the inventory use count
				// is not bumped a second time.
				if (itemStyle != null && itemStyle.lastUsed == curDate)
				{
					currentOutfitDataList.Add(itemStyle);
					continue;
				}

				if (itemStyle == null)
				{
					itemStyle = new OutfitItemStyleData();
					itemStyle.id = item.id;
					itemStyle.config = outfitItemConfigModel.GetConfig(item.id);
				}
				else
				{
					// The stale entry is taken out so it can be re-added after rescoring; if the
					// inventory returns no data below, the item ends up dropped from the cache
					// entirely.
					outfitScores.Remove(itemStyle);
				}

				// Advances the item's usage record for today and returns the updated inventory
				// data; a null result means the item is not scored or included in today's outfit.
				var inventoryItemData = inventoryStateModel.UpdateItemUseData(item.id, curDate, yesterday);
				if (inventoryItemData == null) continue;


				CalculateItemStyle(curDate, itemStyle, inventoryItemData, curLevel);

				outfitScores.Add(itemStyle);
				currentOutfitDataList.Add(itemStyle);
			}

		}

		/// <summary>
		/// Recomputes the three multipliers only for owned items; a borrowed item keeps whatever
		/// factors it already carries, and the score line below runs in both cases.
		/// </summary>
		private void CalculateItemStyle(string currentDate, OutfitItemStyleData itemStyle, InventoryItemData inventoryItemData, int currentLevel)
		{
			if (!inventoryStateModel.IsBorrowed(inventoryItemData))
			{
				itemStyle.lastUsed = currentDate;
				itemStyle.useCount = inventoryItemData.useCount;
				itemStyle.purchaseAtLevel = inventoryItemData.purchaseAtLevel;

				// Older and less-worn items stay fresh. With modifiers 10 and 10, level 5, bought
				// at level 3 and used 6 times: (10 + 5 − 3) / (10 + 6 − 1) = 12/15 = 0.8, then
				// clamped into [0.5, 1].
				itemStyle.overuseFactor = Math.Max(
					_styleFormulaParameter_OveruseFactor_LowerCap,
					Math.Min(
						1.0f,
						(_styleFormulaParameter_OveruseFactor_AgeModifier +
						 currentLevel - itemStyle.purchaseAtLevel) /
						(_styleFormulaParameter_OveruseFactor_PreviousUseModifer +
						 itemStyle.useCount - 1)
					)
				);

				// Novelty bonus lasts two uses: 1.2 on the first, 1.1 on the second, 1.0
				// afterwards, using the configured values.
				if (itemStyle.useCount == 1)
				{
					itemStyle.newFactor = _styleFormulaParameter_NewFactorDay1;
				}
				else if (itemStyle.useCount == 2)
				{
					itemStyle.newFactor = _styleFormulaParameter_NewFactorDay2;
				}
				else
				{
					itemStyle.newFactor = 1.0f;
				}

				// Default items never get the novelty bonus, even on their first use.
				if (outfitStateModel.IsDefaultItem(inventoryItemData.id))
				{
					itemStyle.newFactor = 1.0f;
				}

				// The usedYeserday flag is read as already stored on the item data; this method
				// does not set it.
				if (itemStyle.usedYeserday)
				{
					itemStyle.yesterdayFactor = _styleFormulaParameter_YesterdayFactor;
				}
				else
				{
					itemStyle.yesterdayFactor = 1.0f;
				}
			}

			// Final item score is the configured base rating scaled by all three multipliers, e.g.
			// 10 × 1.0 × 0.8 × 1.2 = 9.6.
			itemStyle.score = itemStyle.config.ratePoints *
				itemStyle.yesterdayFactor *
				itemStyle.overuseFactor *
				itemStyle.newFactor;
		}

		/// <summary>
		/// Falls back to scoring the outfit first when nothing was computed yet, so it can be
		/// called without a prior leave-home step.
		/// </summary>
		public float CalculateStyleOnEnterJob()
		{
			if (currentOutfitDataList == null || currentOutfitDataList.Count == 0)
			{
				CalculateStyleOnLeaveHome();
			}

			// During the first-time tutorial the returned score is 1.0, but rewards and tweets are
			// built from the stored finalScore field, which is not updated on this path.
			if (tutorialStateModel.IsTutorialInProgress("FTUE"))
            {
                SetReward();
                SetTweets();
                return 1.0f;
            }
            
            var clothingSum = 0.0f;
			var accessoriesSum = 0.0f;
			var makeupSum = 0.0f;
			var accessoriesMaxClothing = 0.0f;
			var clothingCount = 0;
			var combinedCount = 0;
			var makeupCount = 0;

			// This iterates currentOutfitDataList, which holds only the items of today's outfit.
			foreach (var itemStyle in currentOutfitDataList)
			{
				if (CategoryConfigData.IsClothingCategory(itemStyle.config.itemProperty.categoryId))
				{
					clothingSum += itemStyle.score;
					clothingCount++;
				}
				else
				{
					accessoriesSum += itemStyle.score;
					combinedCount++;
					if (itemStyle.score > accessoriesMaxClothing)
					{
						accessoriesMaxClothing = itemStyle.score;
					}
				}
			}

			// Accessories add their best score again, scaled by 1 − (n − 1) × 0.5. With scores 4
			// and 6, the sum 10 gains 0.5 × 6 = 3 to reach 13. A single accessory of 6 doubles to
			// 12. Three accessories add nothing, and four subtract half the best one.
			if (combinedCount > 0)
			{
				var coefficient = 1 - ((combinedCount - 1) * 0.5f);
				accessoriesSum += coefficient * accessoriesMaxClothing;
			}

			currentMakeup.Clear();
			// Skin items are left out of the makeup average and of currentMakeup; every other item
			// with a config adds its base rating unmodified.
			foreach (var makeupItem in makeupStateModel.GetState().items)
			{
				if (makeupItem.GetConfig().itemProperty.categoryId == "Skin") continue;
				
				var makeupItemConfig = makeupItem.GetConfig();
				if (makeupItemConfig == null) continue;
				makeupSum += makeupItemConfig.ratePoints;
				makeupCount++;
				currentMakeup.Add(makeupItemConfig);
			}

			// Clothing and makeup are averaged while accessories are summed, so adding accessories
			// can raise the total but extra clothing pieces only shift the average.
			var clothingAvg = _styleFormulaParameter_OutfitGroupMultiplier * (clothingSum / clothingCount);
			var accessoriesSumDisplay = _styleFormulaParameter_AccessoriesGroupMultiplier * accessoriesSum;
			var makeupAvg = _styleFormulaParameter_MakeupGroupMultiplier * (makeupCount > 0 ? makeupSum / makeupCount : 0.0f);
	        
            float styleMeterScore = clothingAvg + accessoriesSumDisplay + makeupAvg;

			var currentLevel = playerStateModel.GetState().level;
			var currentLevelConfig = levelConfigModel.GetLevelConfig(currentLevel);

			// The precomputed per-level maximum arrays are indexed directly by the player's level,
			// so the level must lie within the range built in Init.
			var levelMaxStyleScore = (outfitItemConfigModel.maxClothingJobStyleScores[currentLevel] * _styleFormulaParameter_OutfitGroupMultiplier) +
			                         (outfitItemConfigModel.maxAccessoryStyleScores[currentLevel] * _styleFormulaParameter_AccessoriesGroupMultiplier) +
			                         (makeupItemConfigModel.maxMakeupStyleScores[currentLevel] * _styleFormulaParameter_MakeupGroupMultiplier);

		    // styleMeterFactor is a percentage that lowers or raises the bar, e.g. a raw maximum
		    // of 20 with factor 60 becomes 12.
		    levelMaxStyleScore = levelMaxStyleScore * currentLevelConfig.styleMeterFactor / 100;

            // Capped at 1.0 so a score above the level maximum counts as perfect; a raw score of 9
            // against a maximum of 12 gives 0.75.
            finalScore = Math.Min(1.0f, styleMeterScore / levelMaxStyleScore);
            // Order matters: both SetReward and SetTweets read finalScore, so it must be assigned
            // before they run.
            SetReward();
            SetTweets();
            return finalScore;
		}
        
        /// <summary>
        /// Computes a guest's score without touching finalScore, rewards or tweets:
        /// guestNominalScore gets the raw total and guestScore the total normalized against the
        /// guest's own level.
        /// </summary>
        public void CalculateStyleOnEnterParty(PartyGuestData guestData, string dressCode,ref float guestScore, ref float guestNominalScore)
        {
            var clothingSum = 0.0f;
			var accessoriesSum = 0.0f;
			var makeupSum = 0.0f;
			var accessoriesMaxClothing = 0.0f;
			var clothingCount = 0;
			var combinedCount = 0;
			var makeupCount = 0;
	        var hasDressCode = false;

			foreach (var outfitItem in guestData.outfitItems)
			{
				if (outfitItem.GetConfig() == null)
				{
					Logger.LogError("Null config for OutfitItem:" +outfitItem.ToLogString());
					continue;
				}
				// Every item is multiplied either by the dress-code bonus or by the penalty, e.g.
				// a rating of 10 becomes 12 when it matches or 8 when it does not, with defaults.
				float itemScore = outfitItem.GetConfig().ratePoints;
				if (outfitItem.IsOfDressCode(dressCode))
				{
					itemScore *= _styleFormulaParameter_PartyStyleDressCodeBonus;
					hasDressCode = true;
				}
				else
				{
					itemScore *= _styleFormulaParameter_PartyStyleDressCodePenalty;
				}
				if (outfitItem.IsClothingCategory())
				{
					clothingSum += itemScore;
					clothingCount++;
				}
				else
				{
					accessoriesSum += itemScore;
					combinedCount++;
					if (itemScore > accessoriesMaxClothing)
					{
						accessoriesMaxClothing = itemScore;
					}
				}
			}

			// Same accessory best-item adjustment as the job score, applied after the dress-code
			// modifiers.
			if (combinedCount > 0)
			{
				var coefficient = 1 - ((combinedCount - 1) * 0.5f);
				accessoriesSum += coefficient * accessoriesMaxClothing;
			}

	        // One matching item is enough to lift the whole clothing and accessory groups by the
	        // overall bonus; makeup is left out of this bonus.
	        if (hasDressCode)
	        {
		        clothingSum *= _styleFormulaParameter_PartyStyleOverAllDressCodeBonus;
		        accessoriesSum *= _styleFormulaParameter_PartyStyleOverAllDressCodeBonus;
	        }
	        
			// Guest makeup is filtered by the "Skin" target and added unmodified; dress codes do
			// not affect it.
			foreach (var makeupItem in guestData.makeupItems)
			{
				if (makeupItem.IsOfTarget("Skin")) continue;
				
				var makeupItemConfig = makeupItem.GetConfig();
				if (makeupItemConfig == null) continue;
				makeupSum += makeupItemConfig.ratePoints;
				makeupCount++;
			}

			var clothingAvg = _styleFormulaParameter_OutfitGroupMultiplier * (clothingSum / clothingCount);
			var accessoriesSumDisplay = _styleFormulaParameter_AccessoriesGroupMultiplier * accessoriesSum;
			var makeupAvg = _styleFormulaParameter_MakeupGroupMultiplier * (makeupCount > 0 ? makeupSum / makeupCount : 0.0f);

	        guestNominalScore = clothingAvg + accessoriesSumDisplay + makeupAvg;

			var currentLevelConfig = levelConfigModel.GetLevelConfig(guestData.level);

			// Party scoring uses the party clothing maximum but shares the accessory and makeup
			// maximums with the job score.
			var levelMaxStyleScore = (outfitItemConfigModel.maxClothingPartyStyleScores[guestData.level] * _styleFormulaParameter_OutfitGroupMultiplier) +
			                         (outfitItemConfigModel.maxAccessoryStyleScores[guestData.level] * _styleFormulaParameter_AccessoriesGroupMultiplier) +
			                         (makeupItemConfigModel.maxMakeupStyleScores[guestData.level] * _styleFormulaParameter_MakeupGroupMultiplier);

		    levelMaxStyleScore = levelMaxStyleScore * currentLevelConfig.styleMeterFactor / 100;
            guestScore  = Math.Min(1.0f, guestNominalScore / levelMaxStyleScore);
        }

        /// <summary>
        /// Rewards are rebuilt on every call; DiamondsReward is reset to null first so an earlier
        /// call's diamonds do not carry over to a lower score.
        /// </summary>
        private void SetReward()
        {
            // Progress bar size comes from the level at which the current job was started, not
            // from the player's current level.
            var jobLevelConfig = levelConfigModel.GetLevelConfig(jobStateModel.currentJob.startedAtLevel);
            JobProgressReward = new RewardItemData();
            JobProgressReward.type = "JobPoints";

	        var styleProgressBarRewardRatio = generalParameterConfigModel.GetFloat("StyleProgressBarRewardRatio", 0.2f);
            // Rounded up, so any positive score earns at least one point: 0.75 × 100 × 0.2 = 15,
            // while 0.01 × 100 × 0.2 = 0.2 rounds to 1.
            JobProgressReward.value = (int)Math.Ceiling(finalScore * jobLevelConfig.jobProgressBar * styleProgressBarRewardRatio);
            JobProgressReward.extraInfo = jobStateModel.currentJob.id;

            DiamondsReward = null;

            // Strictly greater, so a score exactly equal to the hot zone height earns no diamonds.
            if (finalScore > _styleFormulaParameter_HotZoneHeight)
            {
                DiamondsReward = new RewardItemData();
                DiamondsReward.type = "Diamonds";
                DiamondsReward.value = _styleFormulaParameter_DaimondsReward;
            }
        }

        /// <summary>
        /// Produces exactly three tweets: a score-tier comment, a critique of one item or missing
        /// category, and praise for a new or top-rated item, each attributed to one of three expert
        /// strings drawn from a pool.
        /// </summary>
        private void SetTweets()
        {
            tweets.Clear();
            var playerName = playerStateModel.GetState().name;

	        var expertsTrivialPoolKey = "TwitPool_Expert";
	        // Three expert strings are requested because trivials[0..2] are indexed below, one per
	        // tweet.
	        var trivials = textConfigModel.SelectFromPool(expertsTrivialPoolKey, 3).ToList();
		    
            var scorePool = "Not";
            // Tier thresholds are fixed here, not taken from the hot zone setting: above 0.75 is
            // "Hot", above 0.40 is "Middle", otherwise "Not".
            if (finalScore > 0.75f)
            {
                scorePool = "Hot";
            }
            else if (finalScore > 0.40f)
            {
                scorePool = "Middle";
            }

		    var user_levelTagPool = "TwitPool1_" + scorePool + "_";
		    var pool2 = "TwitPool2_" + scorePool+ "_";


            // Random.Next excludes its upper bound, so the group drawn here is 1 (clothing) or 2
            // (accessories).
            var missingAccessoryGroup = random.Next(1, 3);
            // Only group 2 can yield a category; it is a random accessory category absent from the
            // outfit, and when found it takes priority over every other critique.
            string missingAccessoryCategory = FindMissingCategory(missingAccessoryGroup);                      
	        OutfitItemStyleData returnOutfit = null;
	        MakeupItemConfigData returnMakeup = null;
	        var clothingItemName = String.Empty;
            var pool2Appendix = String.Empty;
            // Critique fallback chain: missing accessory, then an item also worn yesterday, then
            // the most overused item, then the lowest-rated item of the group.
            if (!missingAccessoryCategory.IsNullOrEmpty())
            {
				pool2Appendix = "MissingAccessory";
				clothingItemName = String.Empty;
            }
            else
            {
                returnOutfit = FindYesterdayItem(missingAccessoryGroup);
	            if (returnOutfit != null)
                {
                    pool2Appendix = "Yesterday";
                }
                else
                {
                    returnOutfit = FindOverusedItem(missingAccessoryGroup);
	                if (returnOutfit != null)
                    {
                        pool2Appendix = "Overused";
                    }
	                else
	                {
		                if(missingAccessoryGroup ==3)
					        returnMakeup = FindUglyMakeupItem();
		                else 
	                        returnOutfit = FindUglyOutfitItem(missingAccessoryGroup);
	                    pool2Appendix = "Ugly";
	                }
                }
            }

            // The pool key gets a pair-or-single suffix from the category, e.g.
            // "TwitPool2_Hot_Yesterday" followed by that suffix, so the wording can match the
            // grammatical number.
            if (!missingAccessoryCategory.IsNullOrEmpty())
            {
                pool2 += (pool2Appendix + CategoryConfigData.GetPairOrSingle(missingAccessoryCategory));
            }
	        else if (returnMakeup != null)
	        {
				pool2 += (pool2Appendix + "Single");
				clothingItemName = returnMakeup.name;
				missingAccessoryCategory = returnMakeup.itemProperty.categoryId;
	        }
            else
            {
                pool2 += (pool2Appendix + CategoryConfigData.GetPairOrSingle(returnOutfit.config.itemProperty.categoryId));
                clothingItemName = returnOutfit.config.name;
                missingAccessoryCategory = returnOutfit.config.itemProperty.categoryId;
            }

            var pool3 = "TwitPool3_" + scorePool + "_";
            // The praised item must differ by name from the critiqued one, so the second and third
            // tweets do not discuss the same item.
            var newOrPrettyItem = FindNewItem(clothingItemName);
            if (newOrPrettyItem != null && newOrPrettyItem.config != null)
            {
                pool3 += ("NewItem" + CategoryConfigData.GetPairOrSingle(newOrPrettyItem.config.itemProperty.categoryId));
            }
            else
            {
				// Guards the exclusion name passed to the pretty-item search.
				if(clothingItemName == null)
					clothingItemName = string.Empty;
                newOrPrettyItem = FindPrettyItem(clothingItemName);
                if (newOrPrettyItem != null)
                {
                    pool3 += ("PrettyItem" + CategoryConfigData.GetPairOrSingle(newOrPrettyItem.config.itemProperty.categoryId));
                }
            }

            // The praise tweet uses the praised item's name as the {ItemName} value.
            var brandName = newOrPrettyItem == null ? string.Empty : newOrPrettyItem.config.name;

            var user_levelTagTrivial = textConfigModel.SelectFromPool(user_levelTagPool);
            var pool2Trivial = textConfigModel.SelectFromPool(pool2);
            var pool3Trivial = textConfigModel.SelectFromPool(pool3);

            // A job can replace any of the three selected texts with its own configured line; the
            // index matches the tweet's position.
            OverrideTwit(1, ref user_levelTagTrivial);
            OverrideTwit(2, ref pool2Trivial);
            OverrideTwit(3, ref pool3Trivial);

            var comment1 = ParseTwitText(user_levelTagTrivial.value, playerName, String.Empty, String.Empty);
            var comment2 = ParseTwitText(pool2Trivial.value, playerName, missingAccessoryCategory, clothingItemName);
            var comment3 = ParseTwitText(pool3Trivial.value, playerName, String.Empty, brandName);
            // Index 0 is a placeholder so the group number maps directly: 1 clothing, 2
            // accessories, 3 makeup.
            var itemsCategories = new string[] {" ", "clothing", "accessories", "makeup"};

            var tweetData1 = new StyleMeterTweetData(trivials[0], comment1, user_levelTagTrivial.id, String.Empty, String.Empty);
            var tweetData2 = new StyleMeterTweetData(trivials[1], comment2, pool2Trivial.id, itemsCategories[missingAccessoryGroup], clothingItemName);
            var tweetData3 = new StyleMeterTweetData(trivials[2], comment3, pool3Trivial.id, String.Empty, brandName);

            tweets.Add(tweetData1);
            tweets.Add(tweetData2);
            tweets.Add(tweetData3);
        }

	    /// <summary>
	    /// Looks up a text with id "OverrideJobTwit_&lt;jobId&gt;_&lt;index&gt;"; the false
	    /// argument lets a missing id return null instead of replacing the comment.
	    /// </summary>
	    private void OverrideTwit(int index, ref TextConfigData commentData)
	    {
		    var jobJwitTextConfigId = string.Concat("OverrideJobTwit_", jobStateModel.currentJob.id, "_", index);
		    var jobTwitTextConfigData = textConfigModel.GetConfig(jobJwitTextConfigId, false);
		    if (jobTwitTextConfigData != null)
		    {
			    commentData = jobTwitTextConfigData;
		    }
	    }

        /// <summary>
        /// Groups 1 and 3 never report a missing category. For group 2, it picks one random
        /// accessory category with no item in the current outfit, or null when every accessory
        /// category is worn.
        /// </summary>
        private string FindMissingCategory(int group)
        {
            if (group == 1 || group == 3) return null;
            return EnumerableExtensions.SelectRandom(CategoryConfigData.accessoryCategories
                .Where(categoryId => (currentOutfitDataList.Count(item => item.config.itemProperty.categoryId == categoryId) == 0)), 1).FirstOrDefault();
        }

        /// <summary>
        /// Group 1 searches clothing and group 2 accessories among items flagged as also worn
        /// yesterday; the pick is random and null when none qualify.
        /// </summary>
        private OutfitItemStyleData FindYesterdayItem(int group)
        {
            if (group == 3) return null;
            bool isClothing = group == 1;

            var itemList = currentOutfitDataList.Where(item => item.usedYeserday);
            itemList = itemList.Where(item => isClothing == CategoryConfigData.IsClothingCategory(item.config.itemProperty.categoryId)).SelectRandom(1);

            return itemList.FirstOrDefault();
        }

        /// <summary>
        /// For group 1 this returns null before searching, so only accessories are checked here.
        /// </summary>
        private OutfitItemStyleData FindOverusedItem(int group)
        {
            if ( group == 1 || group ==3) return null;
            bool isClothing = group == 1;

            var items = currentOutfitDataList.Where(item => isClothing == CategoryConfigData.IsClothingCategory(item.config.itemProperty.categoryId));
            if (items.Count() == 0) return null;

            // The lowest overuse factor marks the most penalized item; despite the variable's
            // name, Min is what selects it, with ties broken at random.
            var maxFactor = items.Min(item => item.overuseFactor);

            return items.Where(item => item.overuseFactor == maxFactor).SelectRandom(1).FirstOrDefault();
        }

        /// <summary>
        /// Picks randomly among the group's items that share the lowest base rating.
        /// </summary>
        private OutfitItemStyleData FindUglyOutfitItem(int group)
        {
            bool isClothing = group == 1;

            var items = currentOutfitDataList.Where(item => isClothing == CategoryConfigData.IsClothingCategory(item.config.itemProperty.categoryId));
            var minRating = items.Min(item => item.config.ratePoints);

            return items.Where(item => item.config.ratePoints == minRating).SelectRandom(1).FirstOrDefault();
        }
	    
		/// <summary>
		/// Reads currentMakeup as filled by the last job calculation, so it reflects that moment
		/// rather than the current makeup state.
		/// </summary>
		private MakeupItemConfigData FindUglyMakeupItem()
		{
            var minRating = currentMakeup.Min(item => item.ratePoints);
            return currentMakeup.Where(item => item.ratePoints == minRating).SelectRandom(1).FirstOrDefault();
		}


        /// <summary>
        /// Items with a novelty factor above 1.0 are the ones on their first or second use that are
        /// not default items.
        /// </summary>
        private OutfitItemStyleData FindNewItem(string excludeName)
        {
            var items = currentOutfitDataList.Where(item => item.newFactor > 1.0f && item.config.name!=excludeName);
            return items.SelectRandom(1).FirstOrDefault();
        }

        private OutfitItemStyleData FindPrettyItem(string excludeName)
        {
            // DefaultIfEmpty makes the maximum fall back to the default rating when no other item
            // exists; the second filter then finds none and the method returns null.
            var maxRating = currentOutfitDataList.Where(item => item.config.name != excludeName).Select(item => item.config.ratePoints).DefaultIfEmpty().Max();
            var items = currentOutfitDataList.Where(item => item.config.ratePoints == maxRating && item.config.name != excludeName);
            return items.SelectRandom(1).FirstOrDefault();
        }

        /// <summary>
        /// Fills placeholders in order: {PlayerName} always, {Item} and {ItemName} only when a
        /// value is given, then wraps "{#...}" segments in bold colored rich-text markup.
        /// </summary>
        private string ParseTwitText(string comment, string playerName, string target, string itemName)
        {
            const string highlightOpen = "<b><color=#0000ff>";
            const string highlightClose = "</color></b>";

            var text = comment.Replace("{PlayerName}", playerName);
            if (target != string.Empty)
            {
                text = text.Replace("{Item}", ParseCategory(target));
            }
            if (itemName != string.Empty)
            {
                text = text.Replace("{ItemName}", itemName);
            }

            // Each pass searches for the first "{#" and the first "}" anywhere in the text, so
            // "{#Nice} look" becomes the highlight tags around "#Nice"; the loop ends once the
            // first closing brace no longer comes after an opening "{#".
            var tagStart = text.IndexOf("{#");
            var tagEnd = text.IndexOf("}");
            while (tagStart != -1 && tagEnd > tagStart)
            {
                var colored = text.Substring(tagStart + 1, tagEnd - tagStart - 1);
                var before = text.Substring(0, tagStart);
                var after = text.Substring(tagEnd + 1);
                text = before + highlightOpen + colored + highlightClose + after;

                tagStart = text.IndexOf("{#");
                tagEnd = text.IndexOf("}");
            }
            return text;
        }

        /// <summary>
        /// Turns category ids into readable nouns for tweet text, e.g. "Feet" becomes "shoes";
        /// unlisted categories come back lowercased.
        /// </summary>
        private string ParseCategory(string category)
        {
            var lowerCategory = category.ToLower();
            switch (lowerCategory)
            {
                case "body": return "dress";
                case "legs": return "pants";
                case "torso": return "shirt";
                case "feet": return "shoes";
                case "purse": return "bag";
                case "earings": return "earrings";
                case "eyewear": return "glasses";
                case "nails": return "nail polish";
                case "eyeshade": return "eyeshadow";
                case "lips": return "lipstick";
                default: return lowerCategory;
            }
        }
	}

    /// <summary>
    /// Display data for one tweet; the parameterless constructor leaves every field null.
    /// </summary>
    public class StyleMeterTweetData
    {
      public string npcName;
        public string workplaceName;
        public string comment;
        public string assetPath;
      
        public string commentId;
        public string item;
        public string commentItemCategory;

        public StyleMeterTweetData()
        {
        }

        public StyleMeterTweetData(string expert, string comment, string commentId, string commentItemCategory, string item)
        {
            // Expert strings are split at the first '@': "Name@Place" gives npcName "Name" and
            // workplaceName "@Place", keeping the '@'. Without an '@', fixed fallback names are
            // used.
            var delimiterIndex = expert.IndexOf('@');
            npcName = delimiterIndex <= -1 ? "Our expert" : expert.Substring(0, delimiterIndex);
            workplaceName = delimiterIndex <= -1 ? "ItGirl Magazine" : expert.Substring(delimiterIndex);
            this.comment = comment;
            // The editor image path is derived from the display name with spaces turned into
            // underscores, so renaming an expert changes the asset that is loaded.
            assetPath = "StyleMeter/Editors/" + npcName.Replace(' ', '_');
            this.commentId = commentId;
            this.item = item;
            this.commentItemCategory = commentItemCategory;
        }
    }
}
