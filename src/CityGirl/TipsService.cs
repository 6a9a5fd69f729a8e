/*
 * Supplies loading tips read from text config keys Tip1, Tip2 and so on, up to the first missing
 * or empty one. They are handed out in rounds, each enqueuing the whole list in Shuffle's order.
 * With no tips, it returns the built-in default.
 */
using System;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	public class TipsService
	{
		int _maxTip;
		public int MaxTip {
			get { return _maxTip;}
		}

		[Inject]
		public TextConfigModel textConfigModel { get; set; }
		private IList<string> _allTips = new List<string>();
		private int _nextTip = 1;
		private Queue<string> _upcomingTips = new Queue<string>();
		private string _default = "You can buy fabulous outfits and accessories at the mall.";
				

		void ReadTips()
		{
			bool tipExists = true;
			while(tipExists) {
				string tipKey = string.Format("Tip{0}", _nextTip); 

				string tipVal = textConfigModel.GetText(tipKey, string.Empty);

				if(tipVal == null || tipVal == string.Empty)
				{
					// For example, with Tip1 and Tip2 present and Tip3 empty, _nextTip stops at 3,
					// so _maxTip is 2.
					_maxTip = _nextTip - 1;
					tipExists = false;
				}
				else
				{
					_nextTip++;
					_allTips.Add(tipVal);
				}
			}
		}

		public string GetTip()
		{
			if(_allTips.Count < 1)
				return _default;

			// Refilled only when the queue is empty.
			if(_upcomingTips.Count < 1)
				PrepareTips();

			return _upcomingTips.Dequeue();
		}

		void PrepareTips()
		{
			var tipsList = _allTips.Shuffle();
			foreach(var tip in tipsList)
			{
				_upcomingTips.Enqueue(tip);
			}
		}

		[PostConstruct]
		public void Init()
		{
			ReadTips();
		}
	}
}
