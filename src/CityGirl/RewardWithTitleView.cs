/*
 * Reward item view with a read-only title. Init passes the collect target and amount to the base
 * Init with null as the third argument, then stores the title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    public class RewardWithTitleView : RewardItemView {
        private string  _title;
        
        public RewardWithTitleView() {
            
        }
        
        /*============================================================================*/
        // Properties  
        
        public void Init(Vector3 collectTarget, int amount, string title) {
            base.Init(collectTarget, amount, null);
            _title = title;
        }
        
        public string Title {
            get {
                return _title;
            }
        }
    }
    
}
