/*
 * Holds the mutable per-player state of one action button. Identity, text, click count and index
 * come from an ActionButtonConfigData through SetConfig. Progress, the active flag, show count,
 * price, cost type and progress-bar reward are set separately. GetCost packs the type and price
 * into a CostData, and Clone copies every field into a new instance.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class ActionButtonStateData
	{
		public string 					id = string.Empty;
		public int						progress;
		public bool						isActive;
		public int						showCount;
		private int						_clicks;
		private int						_index;
		private string					_text = string.Empty;
		private int 					_price = 1;
		private string					_type = "Energy";
		private int						_progressBarReward = 1;

		public ActionButtonStateData() {}

		/// <summary>
		/// When omitted here, price defaults to 0, unlike the field initializer. showCount and
		/// isActive are not parameters and keep their defaults.
		/// </summary>
		public ActionButtonStateData(string id, string text, int clicks, int progress, int index, int price = 0, string type = "Energy", int reward = 1)
		{
			this.id = id;
			this.progress = progress;

			_text = text;
			_clicks = clicks;
			_index = index;
			_price = price;
			_type = type;
			_progressBarReward = reward;
		}

		/// <summary>
		/// Leaves price, type and reward at their field defaults (1, "Energy", 1), because
		/// SetConfig copies only id, text, clicks and index.
		/// </summary>
		public ActionButtonStateData(ActionButtonConfigData action)
		{
			SetConfig(action);
			progress = 0;
			showCount = 0;
		}

		public ActionButtonStateData Clone()
		{
			ActionButtonStateData clone = new ActionButtonStateData(id, _text, _clicks, progress, _index, _price, _type, _progressBarReward);
			clone.isActive = isActive;
			clone.showCount = showCount;
			return clone;
		}

		public void SetConfig(ActionButtonConfigData action)
		{
			id = action.id;
			_text = action.text;
			_clicks = action.clicks;
			_index = action.index;
		}

		public void SetPrice(int price)
		{
			_price = price;
		}

		public void SetType(string type)
		{
			_type = type;
		}

		public void SetProgressBarReward(int reward)
		{
			_progressBarReward = reward;
		}

		public int GetClicks()
		{
			return _clicks;
		}

		public string GetText()
		{
			return _text;
		}

		public int GetIndex()
		{
			return _index;
		}

		public string GetActionButtonType()
		{
			return _type;
		}

		public CostData GetCost()
		{
			return new CostData(_type, _price);
		}

		public int GetProgressBarReward()
		{
			return _progressBarReward;
		}

		/// <summary>
		/// Uses plain string equality, so the match is case-sensitive and a null costType matches
		/// only a null type.
		/// </summary>
		public bool IsCostType(string costType)
		{
			return costType == _type;
		}

		public string ToLogString()
		{
			return "{ [" + _index + "] " + (!isActive ? string.Empty : "(active)") + " id=\"" + id + "\" text=\"" + _text +"\" clicks="+ _clicks + " progress="+ progress +" showCount="+ showCount +" }";
		}
	}
}
